/*
 * Payload classes passed with gameplay and UI events: a kill and finishing-order tally, hero
 * power-up counts, power-up pickups, and requests to open or close windows.
 */
using System;
using System.Collections.Generic;
using ArenaMode;
using ArenaMode.CoreGameplay;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using deVoid.UIFramework;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    [Serializable]
    public class PlayersScoreData {
        /// <summary>
        /// Kill count for each player id. Players with no kills have no entry.
        /// </summary>
        public Dictionary<int, int> playerKillCount = new Dictionary<int, int>();
        /// <summary>
        /// Player ids in the order they were added. Nothing checks for duplicates, so the list
        /// index is the finishing position only if each id is added once.
        /// </summary>
        public List<int> playerPositions = new List<int>();

        /// <summary>
        /// A first kill creates the entry with the value 1; later kills add to it.
        /// </summary>
        public void AddPlayerKill(int playerId) {
            if (playerKillCount.ContainsKey(playerId)) {
                playerKillCount[playerId] += 1;
            } else {
                playerKillCount.Add(playerId, 1);
            }
        }
        
        public void AddPlayerPosition(int playerId) {
            playerPositions.Add(playerId);
        }
    }
    
    public class HeroPowerUpSyncEventData {
        public ArenaHero hero;
        public int count;
        
        public HeroPowerUpSyncEventData(ArenaHero hero, int count) {
            this.hero = hero;
            this.count = count;
        }
    }

    public class CollectPowerUpEventData {
        public ArenaHero hero;
        public PowerUpEntity powerUpEntity;
    
        public CollectPowerUpEventData(ArenaHero hero, PowerUpEntity powerUpEntity) {
            this.hero = hero;
            this.powerUpEntity = powerUpEntity;
        }
    }
    
    public class OpenWindowEventData {
        public string windowName;
        public WindowProperties properties;
        /// <summary>
        /// Window properties are optional and default to null.
        /// </summary>
        public OpenWindowEventData(string windowName, WindowProperties properties = null) {
            this.windowName = windowName;
            this.properties = properties;
        }
    }
    
    public class CloseWindowEventData {
        public string windowName;

        public CloseWindowEventData(string windowName) {
            this.windowName = windowName;
        }
    }
}
