/*
 * Exposes a single int GameReturn value.
 */
namespace ArenaMode
{
    public interface IGameResult
    {
        int GameReturn { get; }
    }
}
