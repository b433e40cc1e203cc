using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    /// <summary>
    /// Lets a client wait until the players spawned on the server are also spawned locally.
    /// </summary>
    public class ArenaPlayerManager : NetworkBehaviour
    {
        // A listed player that leaves before it spawns on this client is waited for this long at most
        private const float SyncWaitSeconds = 5f;

        private Action onSyncDone;

        public IEnumerable<ArenaNetworkPlayer> GetCurrentPlayers()
        {
            return FindObjectsOfType<ArenaNetworkPlayer>().Where(player => player != null && player.IsSpawned);
        }

        public void SyncData(NetworkConnection connection, Action onDone)
        {
            // Only one callback is kept. A second request before the reply replaces the first one,
            // and the first never runs.
            onSyncDone = onDone;
            ServerRpcRequestSyncData(connection);
        }

        /// <summary>
        /// Any client may request, not only the owner.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        private void ServerRpcRequestSyncData(NetworkConnection connection)
        {
            TargetRpcSyncData(connection, GetCurrentPlayers().Select(player => player.PlayerID).ToList());
        }

        [TargetRpc]
        private async void TargetRpcSyncData(NetworkConnection connection, List<int> playerIds)
        {
            // Wait until every player the server knows is spawned on this client, or the wait runs out
            var waitEnd = Time.time + SyncWaitSeconds;
            await UniTask.WaitUntil(() => Time.time >= waitEnd || playerIds.All(id => GetCurrentPlayers().Any(player => player.PlayerID == id)));
            // Cleared before invoking, so a callback that starts a new sync keeps its new
            // callback. After the timeout it runs even if players are still missing.
            var callback = onSyncDone;
            onSyncDone = null;
            callback?.Invoke();
        }
    }
}
