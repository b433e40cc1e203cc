// Stand-in for FishNet (networking library): RPC and SyncVar attributes (RPCs run as plain calls, no weaving).
using System;

namespace FishNet.Object
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership { get; set; } = true;
        public bool RunLocally { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ObserversRpcAttribute : Attribute
    {
        public bool BufferLast { get; set; }
        public bool RunLocally { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute
    {
        public bool RunLocally { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class ServerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class ClientAttribute : Attribute
    {
    }
}

namespace FishNet.Object.Synchronizing
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SyncVarAttribute : Attribute
    {
    }
}
