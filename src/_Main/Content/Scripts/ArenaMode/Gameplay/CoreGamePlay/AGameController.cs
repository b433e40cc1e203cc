/*
 * Abstract networked base for the match controller: it publishes itself as a static Instance,
 * brackets its lifetime with listener hooks, keeps a game-ended flag, and leaves game start and
 * stop, player join and leave, and entity lookup to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode
{
    public abstract class AGameController : NetworkBehaviour
    {
        public static AGameController Instance { get; private set; }

        public ArenaNetworkPlayer LocalPlayer { get; protected set; }
        public bool IsGameEnded { get; private set; }

        public override void Awake()
        {
            // The base Awake still runs so NetworkBehaviour's own setup is kept; the newest
            // controller to wake becomes Instance.
            base.Awake();
            Instance = this;
        }

        protected virtual void Start()
        {
            // Listeners are hooked in Start, after every scene object's Awake has run, and
            // unhooked in OnDestroy.
            RegisterListeners();
        }

        protected virtual void OnDestroy()
        {
            RemoveListeners();
            // Only the current instance clears the static, so a replaced controller leaves the
            // newer one alone.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        protected virtual void RegisterListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }

        public void SetGameEnd()
        {
            // One-way flag: nothing here resets IsGameEnded.
            IsGameEnded = true;
        }

        public abstract Task<IGameResult> StartGame(IGameData gameData);
        public abstract void ForceStop();
        public abstract int GetCurrentState();
        public abstract void OnPlayerJoin(ArenaNetworkPlayer player);
        public abstract void OnPlayerLeft(ArenaNetworkPlayer player);
        public abstract void AddEntityToManager(IArenaEntity arenaEntity);
        public abstract IArenaEntity FindNearestEntity(Vector3 position, Predicate<IArenaEntity> predicate);
        public abstract IEnumerable<IArenaEntity> FilterEntity(Predicate<IArenaEntity> predicate);
    }
}
