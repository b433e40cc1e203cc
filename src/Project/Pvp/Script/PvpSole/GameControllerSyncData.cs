/*
 * Snapshot of the game controller state that CustomSerializerServerSyncData sends to clients: the
 * current state as an int, the start countdown, the server sync time, how many are still alive,
 * the game duration, and the ids of finished players.
 */
using System.Collections.Generic;
using ArenaMode;
using ArenaMode.CoreGameplay;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    public class GameControllerSyncData {
        public int currentState;
        /// <summary>
        /// Seconds; over the network it is kept only to the millisecond.
        /// </summary>
        public float currentStartCountdown;
        /// <summary>
        /// Sent as a double and cast back to long, so it is exact only up to 2^53.
        /// </summary>
        public long serverSyncTime;
        public int remainAlivePeto;
        public int currentGameDuration;
        public List<int> finishedPlayers;

        public GameControllerSyncData(int currentState, float currentStartCountdown, long serverSyncTime, int remainAlivePeto, int currentGameDuration, List<int> finishedPlayers) {
            this.currentState = currentState;
            this.currentStartCountdown = currentStartCountdown;
            this.serverSyncTime = serverSyncTime;
            this.remainAlivePeto = remainAlivePeto;
            this.currentGameDuration = currentGameDuration;
            this.finishedPlayers = finishedPlayers;
        }
    }
}
