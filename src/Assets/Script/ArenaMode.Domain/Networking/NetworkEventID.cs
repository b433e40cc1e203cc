/*
 * Network event ids, numbered 0 and 1, for a player disconnect and a user action input.
 */
namespace ArenaMode
{
    public enum NetworkEventID
    {
        NetworkPlayerDisconnect,
        UserActionInput,
    }
}
