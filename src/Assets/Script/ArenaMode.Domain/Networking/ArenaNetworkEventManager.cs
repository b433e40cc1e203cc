/*
 * Two static event channels shared by all callers: one keyed by core gameplay event IDs and one by
 * sole-survival PvP event IDs.
 */
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;

namespace ArenaMode
{
    public static class ArenaNetworkEventManager
    {
        public static readonly ArenaEventChannel<CoreGameplayEventID> coreGameplay = new ArenaEventChannel<CoreGameplayEventID>();
        public static readonly ArenaEventChannel<PvpGameplayEventID> soleSurvivalGameplay = new ArenaEventChannel<PvpGameplayEventID>();
    }
}
