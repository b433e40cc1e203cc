// Stand-in for FishNet (networking library): transport types; the Tugboat transport only holds its settings (no sockets).
using UnityEngine;

namespace FishNet.Transporting
{
    public enum Channel : byte
    {
        Reliable = 0,
        Unreliable = 1
    }

    public enum LocalConnectionState : byte
    {
        Stopped,
        Starting,
        Started,
        Stopping
    }

    public enum RemoteConnectionState : byte
    {
        Stopped,
        Started
    }

    public struct ServerConnectionStateArgs
    {
        public LocalConnectionState ConnectionState;
        public int TransportIndex;

        public ServerConnectionStateArgs(LocalConnectionState connectionState, int transportIndex)
        {
            ConnectionState = connectionState;
            TransportIndex = transportIndex;
        }
    }

    public struct ClientConnectionStateArgs
    {
        public LocalConnectionState ConnectionState;
        public int TransportIndex;

        public ClientConnectionStateArgs(LocalConnectionState connectionState, int transportIndex)
        {
            ConnectionState = connectionState;
            TransportIndex = transportIndex;
        }
    }

    public struct RemoteConnectionStateArgs
    {
        public RemoteConnectionState ConnectionState;
        public int ConnectionId;
        public int TransportIndex;

        public RemoteConnectionStateArgs(RemoteConnectionState connectionState, int connectionId, int transportIndex)
        {
            ConnectionState = connectionState;
            ConnectionId = connectionId;
            TransportIndex = transportIndex;
        }
    }

    /// <summary>
    /// Only port and address accessors are declared here; FishNet's Transport also declares
    /// abstract members for starting and stopping connections and for sending and receiving data.
    /// </summary>
    public abstract class Transport : MonoBehaviour
    {
        public abstract ushort GetPort();
        public abstract void SetPort(ushort port);
        public abstract string GetClientAddress();
        public abstract void SetClientAddress(string address);
    }
}

namespace FishNet.Transporting.Tugboat
{
    public class Tugboat : Transport
    {
        [SerializeField] private ushort _port = 7770;
        [SerializeField] private string _clientAddress = "localhost";

        public override ushort GetPort() => _port;
        public override void SetPort(ushort port) => _port = port;
        public override string GetClientAddress() => _clientAddress;
        public override void SetClientAddress(string address) => _clientAddress = address;
    }
}
