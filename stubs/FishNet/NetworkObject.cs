// Stand-in for FishNet (networking library): NetworkObject and NetworkBehaviour in in-process host mode.
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Managing.Client;
using FishNet.Managing.Server;
using FishNet.Managing.Timing;
using UnityEngine;

namespace FishNet.Object
{
    public class NetworkObject : MonoBehaviour
    {
        internal bool clientStarted;
        internal readonly List<NetworkBehaviour> behaviours = new List<NetworkBehaviour>();

        public int ObjectId { get; internal set; } = -1;
        public bool IsSpawned { get; internal set; }
        public NetworkConnection Owner { get; internal set; } = NetworkConnection.Empty;
        public int OwnerId => Owner.ClientId;
        public NetworkManager NetworkManager { get; internal set; }
        public NetworkBehaviour[] NetworkBehaviours => behaviours.ToArray();

        private NetworkManager Manager => NetworkManager != null ? NetworkManager : InstanceFinder.NetworkManager;
        public ServerManager ServerManager => Manager != null ? Manager.ServerManager : null;
        public ClientManager ClientManager => Manager != null ? Manager.ClientManager : null;
        public TimeManager TimeManager => Manager != null ? Manager.TimeManager : null;
        public NetworkConnection LocalConnection => Manager != null ? Manager.ClientManager.Connection : NetworkConnection.Empty;
        public bool IsServer => Manager != null && Manager.IsServer;
        public bool IsClient => Manager != null && Manager.IsClient;
        public bool IsHost => IsServer && IsClient;
        public bool IsServerInitialized => IsServer && IsSpawned;
        public bool IsClientInitialized => IsClient && clientStarted;
        public bool IsOwner => Owner.IsLocalClient;

        public void Despawn()
        {
            if (IsSpawned)
            {
                NetworkManager.ServerManager.Despawn(this);
            }
        }

        /// <summary>
        /// This stub does not check that the server is active, so any caller can change the owner.
        /// FishNet lets only the server give ownership and logs a warning otherwise.
        /// </summary>
        public void GiveOwnership(NetworkConnection newOwner)
        {
            var previous = Owner;
            if (previous == newOwner)
            {
                return;
            }
            previous.Objects.Remove(this);
            Owner = newOwner ?? NetworkConnection.Empty;
            if (Owner.IsValid)
            {
                Owner.Objects.Add(this);
            }
            if (!IsSpawned)
            {
                return;
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                behaviour.OnOwnershipServer(previous);
            }
            if (clientStarted)
            {
                foreach (var behaviour in behaviours.ToArray())
                {
                    behaviour.OnOwnershipClient(previous);
                }
            }
        }

        public void RemoveOwnership() => GiveOwnership(null);

        internal void CollectBehaviours()
        {
            behaviours.Clear();
            foreach (var behaviour in GetComponentsInChildren<NetworkBehaviour>(true))
            {
                if (behaviour.GetComponentInParent<NetworkObject>(true) == this)
                {
                    behaviour.NetworkObject = this;
                    behaviours.Add(behaviour);
                }
            }
        }

        private void OnDestroy()
        {
            if (IsSpawned && NetworkManager != null)
            {
                NetworkManager.ServerManager.Unspawn(this);
            }
            IsSpawned = false;
        }
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        private NetworkObject networkObject;

        public NetworkObject NetworkObject
        {
            get
            {
                if (networkObject == null)
                {
                    networkObject = GetComponentInParent<NetworkObject>(true);
                }
                return networkObject;
            }
            internal set => networkObject = value;
        }

        public NetworkManager NetworkManager => NetworkObject != null && NetworkObject.NetworkManager != null ? NetworkObject.NetworkManager : InstanceFinder.NetworkManager;
        public ServerManager ServerManager => NetworkManager != null ? NetworkManager.ServerManager : null;
        public ClientManager ClientManager => NetworkManager != null ? NetworkManager.ClientManager : null;
        public TimeManager TimeManager => NetworkManager != null ? NetworkManager.TimeManager : null;
        public NetworkConnection LocalConnection => NetworkManager != null ? NetworkManager.ClientManager.Connection : NetworkConnection.Empty;
        public NetworkConnection Owner => NetworkObject != null ? NetworkObject.Owner : NetworkConnection.Empty;
        public int OwnerId => Owner.ClientId;
        public int ObjectId => NetworkObject != null ? NetworkObject.ObjectId : -1;
        public bool IsSpawned => NetworkObject != null && NetworkObject.IsSpawned;
        public bool IsServer => NetworkManager != null && NetworkManager.IsServer;
        public bool IsClient => NetworkManager != null && NetworkManager.IsClient;
        public bool IsHost => IsServer && IsClient;
        public bool IsServerInitialized => IsServer && IsSpawned;
        public bool IsClientInitialized => IsClient && NetworkObject != null && NetworkObject.clientStarted;
        public bool IsOwner => Owner.IsLocalClient;

        public virtual void Awake()
        {
        }

        public virtual void OnStartNetwork()
        {
        }

        public virtual void OnStopNetwork()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStopClient()
        {
        }

        public virtual void OnOwnershipServer(NetworkConnection prevOwner)
        {
        }

        public virtual void OnOwnershipClient(NetworkConnection prevOwner)
        {
        }

        public void Despawn()
        {
            if (NetworkObject != null)
            {
                NetworkObject.Despawn();
            }
        }

        public void GiveOwnership(NetworkConnection newOwner)
        {
            if (NetworkObject != null)
            {
                NetworkObject.GiveOwnership(newOwner);
            }
        }

        public void RemoveOwnership() => GiveOwnership(null);
    }
}
