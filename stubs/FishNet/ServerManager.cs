// Stand-in for FishNet (networking library): the server side of host mode (connections, spawning, broadcasts).
using System;
using System.Collections.Generic;
using FishNet.Broadcast;
using FishNet.Connection;
using FishNet.Managing.Logging;
using FishNet.Object;
using FishNet.Transporting;
using UnityEngine;

namespace FishNet.Managing.Server
{
    public class ServerObjects
    {
        public Dictionary<int, NetworkObject> Spawned { get; } = new Dictionary<int, NetworkObject>();
    }

    internal class BroadcastHandlers
    {
        private readonly Dictionary<Type, List<(Delegate handler, bool requireAuthentication)>> handlers = new Dictionary<Type, List<(Delegate, bool)>>();

        public void Add<T>(Delegate handler, bool requireAuthentication)
        {
            if (!handlers.TryGetValue(typeof(T), out var list))
            {
                handlers[typeof(T)] = list = new List<(Delegate, bool)>();
            }
            list.Add((handler, requireAuthentication));
        }

        public void Remove<T>(Delegate handler)
        {
            if (handlers.TryGetValue(typeof(T), out var list))
            {
                list.RemoveAll(h => h.handler.Equals(handler));
            }
        }

        public (Delegate handler, bool requireAuthentication)[] Get<T>()
        {
            return handlers.TryGetValue(typeof(T), out var list) ? list.ToArray() : Array.Empty<(Delegate, bool)>();
        }
    }

    public class ServerManager : MonoBehaviour
    {
        private readonly BroadcastHandlers broadcastHandlers = new BroadcastHandlers();
        private int nextObjectId;
        private int nextClientId;

        public NetworkManager NetworkManager { get; internal set; }
        public bool Started { get; private set; }
        public ServerObjects Objects { get; } = new ServerObjects();
        public Dictionary<int, NetworkConnection> Clients { get; } = new Dictionary<int, NetworkConnection>();

        public event Action<ServerConnectionStateArgs> OnServerConnectionState;
        public event Action<NetworkConnection, RemoteConnectionStateArgs> OnRemoteConnectionState;

        public bool StartConnection()
        {
            if (Started)
            {
                return false;
            }
            OnServerConnectionState?.Invoke(new ServerConnectionStateArgs(LocalConnectionState.Starting, 0));
            Started = true;
            OnServerConnectionState?.Invoke(new ServerConnectionStateArgs(LocalConnectionState.Started, 0));
            SpawnSceneObjects();
            return true;
        }

        /// <summary>
        /// sendDisconnectMessage is ignored in this stub, and each client is disconnected the same
        /// way whatever is passed; in FishNet the flag decides whether clients are told of the
        /// disconnect.
        /// </summary>
        public bool StopConnection(bool sendDisconnectMessage)
        {
            if (!Started)
            {
                return false;
            }
            OnServerConnectionState?.Invoke(new ServerConnectionStateArgs(LocalConnectionState.Stopping, 0));
            foreach (var connection in new List<NetworkConnection>(Clients.Values))
            {
                connection.Disconnect(true);
            }
            foreach (var nob in new List<NetworkObject>(Objects.Spawned.Values))
            {
                Unspawn(nob);
            }
            Started = false;
            OnServerConnectionState?.Invoke(new ServerConnectionStateArgs(LocalConnectionState.Stopped, 0));
            return true;
        }

        private void SpawnSceneObjects()
        {
            foreach (var nob in FindObjectsOfType<NetworkObject>())
            {
                Spawn(nob);
            }
            foreach (var behaviour in FindObjectsOfType<NetworkBehaviour>())
            {
                var nob = behaviour.NetworkObject;
                if (nob == null)
                {
                    nob = behaviour.transform.root.gameObject.AddComponent<NetworkObject>();
                }
                Spawn(nob);
            }
        }

        public void Spawn(GameObject go, NetworkConnection ownerConnection = null)
        {
            if (go == null)
            {
                Debug.LogWarning("GameObject cannot be spawned because it is null.");
                return;
            }
            var nob = go.GetComponent<NetworkObject>();
            Spawn(nob != null ? nob : go.AddComponent<NetworkObject>(), ownerConnection);
        }

        public void Spawn(NetworkObject nob, NetworkConnection ownerConnection = null)
        {
            if (nob == null || nob.IsSpawned)
            {
                return;
            }
            if (!Started)
            {
                Debug.LogWarning($"Cannot spawn {nob.name}: the server is not active.");
                return;
            }
            nob.NetworkManager = NetworkManager;
            nob.ObjectId = nextObjectId++;
            nob.IsSpawned = true;
            nob.Owner = ownerConnection ?? NetworkConnection.Empty;
            if (nob.Owner.IsValid)
            {
                nob.Owner.Objects.Add(nob);
            }
            Objects.Spawned[nob.ObjectId] = nob;
            nob.CollectBehaviours();
            var behaviours = nob.behaviours.ToArray();
            foreach (var behaviour in behaviours)
            {
                behaviour.OnStartNetwork();
            }
            foreach (var behaviour in behaviours)
            {
                behaviour.OnStartServer();
            }
            if (nob.Owner.IsValid)
            {
                foreach (var behaviour in behaviours)
                {
                    behaviour.OnOwnershipServer(NetworkConnection.Empty);
                }
            }
            foreach (var child in nob.GetComponentsInChildren<NetworkObject>(true))
            {
                if (child != nob)
                {
                    Spawn(child, ownerConnection);
                }
            }
            if (NetworkManager.IsClient)
            {
                NetworkManager.ClientManager.QueueClientStart(nob);
            }
        }

        public void Despawn(GameObject go)
        {
            if (go != null && go.TryGetComponent<NetworkObject>(out var nob))
            {
                Despawn(nob);
            }
        }

        public void Despawn(NetworkObject nob)
        {
            if (nob == null || !nob.IsSpawned)
            {
                return;
            }
            var children = nob.GetComponentsInChildren<NetworkObject>(true);
            for (var i = children.Length - 1; i >= 0; i--)
            {
                Unspawn(children[i]);
            }
            // This stub always destroys the despawned GameObject; FishNet's Despawn can instead
            // return the object to its pool, depending on the despawn type.
            Destroy(nob.gameObject);
        }

        internal void Unspawn(NetworkObject nob)
        {
            if (!nob.IsSpawned)
            {
                return;
            }
            var behaviours = nob.behaviours.ToArray();
            if (nob.clientStarted)
            {
                nob.clientStarted = false;
                foreach (var behaviour in behaviours)
                {
                    behaviour.OnStopClient();
                }
            }
            foreach (var behaviour in behaviours)
            {
                behaviour.OnStopServer();
            }
            foreach (var behaviour in behaviours)
            {
                behaviour.OnStopNetwork();
            }
            nob.IsSpawned = false;
            Objects.Spawned.Remove(nob.ObjectId);
            nob.Owner.Objects.Remove(nob);
        }

        internal NetworkConnection AddClient()
        {
            var connection = new NetworkConnection(NetworkManager, nextClientId++) { IsActive = true, Authenticated = true };
            Clients[connection.ClientId] = connection;
            OnRemoteConnectionState?.Invoke(connection, new RemoteConnectionStateArgs(RemoteConnectionState.Started, connection.ClientId, 0));
            return connection;
        }

        internal void RemoveClient(NetworkConnection connection)
        {
            if (!Clients.Remove(connection.ClientId))
            {
                return;
            }
            OnRemoteConnectionState?.Invoke(connection, new RemoteConnectionStateArgs(RemoteConnectionState.Stopped, connection.ClientId, 0));
            foreach (var nob in new List<NetworkObject>(connection.Objects))
            {
                Despawn(nob);
            }
        }

        public void Kick(NetworkConnection conn, KickReason kickReason, LoggingType loggingType = LoggingType.Common, string log = "")
        {
            if (loggingType != LoggingType.Off && !string.IsNullOrEmpty(log))
            {
                Debug.Log(log);
            }
            conn.Disconnect(true);
        }

        public void RegisterBroadcast<T>(Action<NetworkConnection, T, Channel> handler, bool requireAuthentication = true) where T : struct, IBroadcast
            => broadcastHandlers.Add<T>(handler, requireAuthentication);

        public void RegisterBroadcast<T>(Action<NetworkConnection, T> handler, bool requireAuthentication = true) where T : struct, IBroadcast
            => broadcastHandlers.Add<T>(handler, requireAuthentication);

        public void UnregisterBroadcast<T>(Action<NetworkConnection, T, Channel> handler) where T : struct, IBroadcast
            => broadcastHandlers.Remove<T>(handler);

        public void UnregisterBroadcast<T>(Action<NetworkConnection, T> handler) where T : struct, IBroadcast
            => broadcastHandlers.Remove<T>(handler);

        public void Broadcast<T>(NetworkConnection connection, T message, bool requireAuthenticated = true, Channel channel = Channel.Reliable) where T : struct, IBroadcast
        {
            if (!Started || connection == null || !connection.IsActive || (requireAuthenticated && !connection.Authenticated))
            {
                return;
            }
            // In this stub only a connection that is the local client receives the message, handed
            // straight to the ClientManager, and any other connection gets nothing; FishNet sends
            // the broadcast over the transport to remote connections as well.
            if (connection.IsLocalClient)
            {
                NetworkManager.ClientManager.ReceiveBroadcast(message, channel);
            }
        }

        public void Broadcast<T>(T message, bool requireAuthenticated = true, Channel channel = Channel.Reliable) where T : struct, IBroadcast
        {
            foreach (var connection in new List<NetworkConnection>(Clients.Values))
            {
                Broadcast(connection, message, requireAuthenticated, channel);
            }
        }

        internal void ReceiveBroadcast<T>(NetworkConnection connection, T message, Channel channel)
        {
            foreach (var (handler, requireAuthentication) in broadcastHandlers.Get<T>())
            {
                if (requireAuthentication && !connection.Authenticated)
                {
                    continue;
                }
                if (handler is Action<NetworkConnection, T, Channel> withChannel)
                {
                    withChannel(connection, message, channel);
                }
                else
                {
                    ((Action<NetworkConnection, T>)handler)(connection, message);
                }
            }
        }
    }
}
