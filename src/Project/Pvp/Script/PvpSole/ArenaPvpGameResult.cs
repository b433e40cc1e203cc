/*
 * Result of one sole PvP game, holding a single integer return value.
 */
using ArenaMode.CoreGameplay;

namespace ArenaMode.SolePvpGameplay
{
    public class ArenaPvpGameResult : IGameResult
    {
        public int GameReturn { get; set; }
    }
}
