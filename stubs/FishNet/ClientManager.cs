// Stand-in for FishNet (networking library): the local client of host mode (connection, broadcasts, client-side object starts).
using System;
using System.Collections.Generic;
using FishNet.Broadcast;
using FishNet.Connection;
using FishNet.Managing.Server;
using FishNet.Object;
using FishNet.Transporting;
using UnityEngine;

namespace FishNet.Managing.Client
{
    public class ClientManager : MonoBehaviour
    {
        private static bool hooked;
        private readonly BroadcastHandlers broadcastHandlers = new BroadcastHandlers();
        private readonly List<NetworkObject> pendingStarts = new List<NetworkObject>();

        public NetworkManager NetworkManager { get; internal set; }
        public bool Started { get; private set; }
        public NetworkConnection Connection { get; private set; } = NetworkConnection.Empty;

        public event Action<ClientConnectionStateArgs> OnClientConnectionState;

        /// <summary>
        /// This local client connects only in-process and refuses while the server is not started.
        /// FishNet's StartConnection instead starts the client transport, which can also reach a
        /// remote server.
        /// </summary>
        public bool StartConnection()
        {
            if (Started)
            {
                return false;
            }
            if (!NetworkManager.ServerManager.Started)
            {
                Debug.LogWarning("Local client cannot connect: the server is not active.");
                return false;
            }
            OnClientConnectionState?.Invoke(new ClientConnectionStateArgs(LocalConnectionState.Starting, 0));
            Started = true;
            Connection = NetworkManager.ServerManager.AddClient();
            OnClientConnectionState?.Invoke(new ClientConnectionStateArgs(LocalConnectionState.Started, 0));
            foreach (var nob in NetworkManager.ServerManager.Objects.Spawned.Values)
            {
                QueueClientStart(nob);
            }
            return true;
        }

        public bool StopConnection()
        {
            if (!Started)
            {
                return false;
            }
            NetworkManager.DisconnectClient(Connection);
            return true;
        }

        internal void StopLocal()
        {
            OnClientConnectionState?.Invoke(new ClientConnectionStateArgs(LocalConnectionState.Stopping, 0));
            pendingStarts.Clear();
            foreach (var nob in new List<NetworkObject>(NetworkManager.ServerManager.Objects.Spawned.Values))
            {
                if (!nob.clientStarted)
                {
                    continue;
                }
                nob.clientStarted = false;
                foreach (var behaviour in nob.behaviours.ToArray())
                {
                    behaviour.OnStopClient();
                }
            }
            Started = false;
            OnClientConnectionState?.Invoke(new ClientConnectionStateArgs(LocalConnectionState.Stopped, 0));
        }

        internal void QueueClientStart(NetworkObject nob)
        {
            if (!hooked)
            {
                hooked = true;
                PlayerLoop.onEndOfFrame += FlushAll;
            }
            pendingStarts.Add(nob);
        }

        private static void FlushAll()
        {
            foreach (var manager in new List<NetworkManager>(NetworkManager.Instances))
            {
                if (manager != null)
                {
                    manager.ClientManager.FlushClientStarts();
                }
            }
        }

        internal void FlushClientStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var nob in batch)
                {
                    if (nob == null || !nob.IsSpawned || nob.clientStarted || !Started)
                    {
                        continue;
                    }
                    nob.clientStarted = true;
                    var behaviours = nob.behaviours.ToArray();
                    foreach (var behaviour in behaviours)
                    {
                        behaviour.OnStartClient();
                    }
                    if (nob.Owner.IsValid)
                    {
                        foreach (var behaviour in behaviours)
                        {
                            behaviour.OnOwnershipClient(NetworkConnection.Empty);
                        }
                    }
                }
            }
        }

        public void RegisterBroadcast<T>(Action<T, Channel> handler) where T : struct, IBroadcast
            => broadcastHandlers.Add<T>(handler, false);

        public void RegisterBroadcast<T>(Action<T> handler) where T : struct, IBroadcast
            => broadcastHandlers.Add<T>(handler, false);

        public void UnregisterBroadcast<T>(Action<T, Channel> handler) where T : struct, IBroadcast
            => broadcastHandlers.Remove<T>(handler);

        public void UnregisterBroadcast<T>(Action<T> handler) where T : struct, IBroadcast
            => broadcastHandlers.Remove<T>(handler);

        public void Broadcast<T>(T message, Channel channel = Channel.Reliable) where T : struct, IBroadcast
        {
            if (!Started)
            {
                Debug.LogWarning($"Cannot send broadcast {typeof(T).Name}: the local client is not connected.");
                return;
            }
            NetworkManager.ServerManager.ReceiveBroadcast(Connection, message, channel);
        }

        internal void ReceiveBroadcast<T>(T message, Channel channel)
        {
            foreach (var (handler, _) in broadcastHandlers.Get<T>())
            {
                if (handler is Action<T, Channel> withChannel)
                {
                    withChannel(message, channel);
                }
                else
                {
                    ((Action<T>)handler)(message);
                }
            }
        }
    }
}
