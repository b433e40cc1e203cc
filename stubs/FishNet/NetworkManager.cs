// Stand-in for FishNet (networking library): NetworkManager, InstanceFinder, TimeManager and TransportManager (host mode in one process).
using System;
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Managing.Client;
using FishNet.Managing.Server;
using FishNet.Managing.Timing;
using FishNet.Managing.Transporting;
using FishNet.Transporting;
using UnityEngine;

namespace FishNet.Managing
{
    public class NetworkManager : MonoBehaviour
    {
        private static readonly List<NetworkManager> instances = new List<NetworkManager>();
        public static IReadOnlyList<NetworkManager> Instances => instances;

        private ServerManager serverManager;
        private ClientManager clientManager;
        private TimeManager timeManager;
        private TransportManager transportManager;
        private bool initialized;

        public ServerManager ServerManager { get { Initialize(); return serverManager; } }
        public ClientManager ClientManager { get { Initialize(); return clientManager; } }
        public TimeManager TimeManager { get { Initialize(); return timeManager; } }
        public TransportManager TransportManager { get { Initialize(); return transportManager; } }
        public bool IsServer => ServerManager.Started;
        public bool IsClient => ClientManager.Started;
        public bool IsHost => IsServer && IsClient;
        public bool IsOffline => !IsServer && !IsClient;

        private void Awake()
        {
            Initialize();
        }

        private void OnDestroy()
        {
            instances.Remove(this);
        }

        private T GetOrAdd<T>() where T : Component
        {
            var component = GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        private void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            instances.Add(this);
            serverManager = GetOrAdd<ServerManager>();
            serverManager.NetworkManager = this;
            clientManager = GetOrAdd<ClientManager>();
            clientManager.NetworkManager = this;
            timeManager = GetOrAdd<TimeManager>();
            timeManager.NetworkManager = this;
            transportManager = GetOrAdd<TransportManager>();
        }

        internal void DisconnectClient(NetworkConnection connection)
        {
            if (!connection.IsActive)
            {
                return;
            }
            if (ClientManager.Connection == connection)
            {
                ClientManager.StopLocal();
            }
            connection.IsActive = false;
            ServerManager.RemoveClient(connection);
        }
    }
}

namespace FishNet.Managing.Timing
{
    public class TimeManager : MonoBehaviour
    {
        [SerializeField] private ushort _tickRate = 30;
        private double elapsed;

        public NetworkManager NetworkManager { get; internal set; }
        public ushort TickRate => _tickRate;
        public double TickDelta => 1.0 / _tickRate;
        public uint Tick { get; private set; }
        /// <summary>
        /// LocalTick just returns Tick in this stub, while in FishNet a client's local tick and the
        /// estimated server tick can differ.
        /// </summary>
        public uint LocalTick => Tick;
        /// <summary>
        /// Round-trip time is fixed at 0 in this stub, whereas FishNet measures it from pings to
        /// the server.
        /// </summary>
        public long RoundTripTime => 0;

        public event Action OnTick;

        private void Update()
        {
            if (NetworkManager == null || NetworkManager.IsOffline)
            {
                return;
            }
            elapsed += Time.deltaTime;
            while (elapsed >= TickDelta)
            {
                elapsed -= TickDelta;
                Tick++;
                OnTick?.Invoke();
            }
        }
    }
}

namespace FishNet.Managing.Transporting
{
    public class TransportManager : MonoBehaviour
    {
        /// <summary>
        /// This stub returns null when no Transport component is on the object, whereas FishNet
        /// adds a default Tugboat transport in that case.
        /// </summary>
        public Transport Transport => GetComponent<Transport>();
    }
}

namespace FishNet
{
    public static class InstanceFinder
    {
        public static NetworkManager NetworkManager
        {
            get
            {
                if (NetworkManager.Instances.Count > 0)
                {
                    return NetworkManager.Instances[0];
                }
                return UnityEngine.Object.FindObjectOfType<NetworkManager>();
            }
        }

        public static ServerManager ServerManager => NetworkManager != null ? NetworkManager.ServerManager : null;
        public static ClientManager ClientManager => NetworkManager != null ? NetworkManager.ClientManager : null;
        public static TimeManager TimeManager => NetworkManager != null ? NetworkManager.TimeManager : null;
        public static TransportManager TransportManager => NetworkManager != null ? NetworkManager.TransportManager : null;
        public static bool IsServer => NetworkManager != null && NetworkManager.IsServer;
        public static bool IsClient => NetworkManager != null && NetworkManager.IsClient;
        public static bool IsHost => NetworkManager != null && NetworkManager.IsHost;
        public static bool IsOffline => NetworkManager == null || NetworkManager.IsOffline;
    }
}
