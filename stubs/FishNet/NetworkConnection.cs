// Stand-in for FishNet (networking library): a connection (the one in-process local client, or the empty connection).
using System.Collections.Generic;
using FishNet.Broadcast;
using FishNet.Managing;
using FishNet.Managing.Logging;
using FishNet.Managing.Server;
using FishNet.Object;
using FishNet.Transporting;

namespace FishNet.Connection
{
    public class NetworkConnection
    {
        internal static readonly NetworkConnection Empty = new NetworkConnection(null, -1);

        public int ClientId { get; }
        public NetworkManager NetworkManager { get; }
        public bool IsActive { get; internal set; }
        public bool Authenticated { get; internal set; }
        public bool IsValid => ClientId >= 0;
        public bool IsLocalClient => IsValid && NetworkManager != null && NetworkManager.ClientManager.Connection == this;
        public bool IsHost => IsLocalClient && NetworkManager.IsServer;
        public HashSet<NetworkObject> Objects { get; } = new HashSet<NetworkObject>();

        public NetworkObject FirstObject
        {
            get
            {
                foreach (var nob in Objects)
                {
                    return nob;
                }
                return null;
            }
        }

        internal NetworkConnection(NetworkManager networkManager, int clientId)
        {
            NetworkManager = networkManager;
            ClientId = clientId;
        }

        /// <summary>
        /// The immediately argument is ignored, so the connection is always dropped at once. In
        /// FishNet, passing false lets queued data go out first.
        /// </summary>
        public void Disconnect(bool immediately)
        {
            if (IsActive)
            {
                NetworkManager.DisconnectClient(this);
            }
        }

        public void Kick(KickReason kickReason, LoggingType loggingType = LoggingType.Common, string log = "")
        {
            if (NetworkManager != null)
            {
                NetworkManager.ServerManager.Kick(this, kickReason, loggingType, log);
            }
        }

        public void Broadcast<T>(T message, bool requireAuthenticated = true, Channel channel = Channel.Reliable) where T : struct, IBroadcast
        {
            if (NetworkManager != null)
            {
                NetworkManager.ServerManager.Broadcast(this, message, requireAuthenticated, channel);
            }
        }

        public override string ToString() => $"Id [{ClientId}] Address [{(IsLocalClient ? "localhost" : "none")}]";
    }
}

namespace FishNet.Broadcast
{
    public interface IBroadcast
    {
    }
}

namespace FishNet.Managing.Server
{
    public enum KickReason : short
    {
        Unset = 0,
        ExploitAttempt = 1,
        MalformedData = 2,
        ExploitExcessiveData = 3,
        UnusualActivity = 4,
        UnexpectedProblem = 5
    }
}

namespace FishNet.Managing.Logging
{
    public enum LoggingType : byte
    {
        Off = 0,
        Error = 1,
        Warning = 2,
        Common = 3
    }
}
