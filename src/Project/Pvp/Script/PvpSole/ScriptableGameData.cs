/*
 * Editor-created asset that holds one ArenaSoleGameData, for example for setting up a match by
 * hand.
 */
using ArenaMode;
using ArenaMode.CoreGameplay;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    [CreateAssetMenu(fileName = "ScriptableGameData", menuName = "Arena/PvpGameplay/GameData", order = 0)]
    public class ScriptableGameData : ScriptableObject {
        public ArenaSoleGameData gameData;
    }
}
