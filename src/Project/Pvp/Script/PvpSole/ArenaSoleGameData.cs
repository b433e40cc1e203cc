/*
 * Match info used as game data, exposing the inherited id as GameId.
 */
using ArenaMode;
using ArenaMode.CoreGameplay;
using FishNet.Object;

namespace ArenaMode.SolePvpGameplay {
    [System.Serializable]
    public class ArenaSoleGameData : ArenaMatchInfo, IGameData {
        public int GameId => id;
    }
}
