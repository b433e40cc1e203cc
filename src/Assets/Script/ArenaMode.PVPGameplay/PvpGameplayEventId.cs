/*
 * PvP event ids, numbered 0 to 3, for opening and closing windows, an alive count update and a
 * kill log.
 */
namespace ArenaMode.SolePvpGameplay
{
    public enum PvpGameplayEventID
    {
        OpenWindow,
        CloseWindow,
        UIPetoAliveCountUpdate,
        UIShowKillLog,
    }
}
