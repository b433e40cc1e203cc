/*
 * Registry of arena entities plus a map from user ID to hero. SyncData pulls the server's map to a
 * client: it stores a callback and asks the server by RPC. The server answers just that
 * connection, which merges the lists and fires the callback once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArenaMode.CoreGameplay;
using FishNet.Connection;
using FishNet.Object;

namespace ArenaMode.SolePvpGameplay
{
    public class ArenaPvpEntityManager : CoreEntityManager
    {
        private readonly List<IArenaEntity> entities = new List<IArenaEntity>();
        private readonly Dictionary<int, ArenaHero> userHeroes = new Dictionary<int, ArenaHero>();
        private Action onSyncDone;

        public Dictionary<int, ArenaHero> UserHeroes => userHeroes;

        public List<IArenaEntity> GetEntities()
        {
            return entities;
        }

        public override void AddEntity(IArenaEntity entity)
        {
            // Null and already-registered entities are ignored, so an entity never receives a
            // second ID.
            if (entity == null || entities.Contains(entity))
            {
                return;
            }

            entity.SetID(GenerateID());
            entities.Add(entity);
        }

        public override void RemoveEntity(IArenaEntity entity)
        {
            entities.Remove(entity);
        }

        public void SetUserHero(int userId, ArenaHero hero)
        {
            userHeroes[userId] = hero;
        }

        public ArenaHero GetUserHero(int userId)
        {
            return userHeroes.TryGetValue(userId, out var hero) ? hero : null;
        }

        public int GetPlayerId(ArenaHero hero)
        {
            // Returns -1 when no user owns the hero.
            foreach (var userHero in userHeroes)
            {
                if (userHero.Value == hero)
                {
                    return userHero.Key;
                }
            }

            return -1;
        }

        public void SyncData(NetworkConnection connection, Action onDone)
        {
            onSyncDone = onDone;
            ServerRpcRequestSyncData(connection);
        }

        /// <summary>
        /// Ownership is not required, so any client connection can request the data.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        private void ServerRpcRequestSyncData(NetworkConnection connection)
        {
            // The Keys and Values of one Dictionary enumerate in matching order, so index i pairs
            // a user with its hero.
            TargetRpcSyncData(connection, userHeroes.Keys.ToList(), userHeroes.Values.ToList());
        }

        [TargetRpc]
        private void TargetRpcSyncData(NetworkConnection connection, List<int> userIds, List<ArenaHero> heroes)
        {
            for (var i = 0; i < userIds.Count; i++)
            {
                userHeroes[userIds[i]] = heroes[i];
            }

            // Cleared before invoking, so the callback runs once, and a callback that starts
            // another sync does not have its new callback wiped.
            var callback = onSyncDone;
            onSyncDone = null;
            callback?.Invoke();
        }
    }
}
