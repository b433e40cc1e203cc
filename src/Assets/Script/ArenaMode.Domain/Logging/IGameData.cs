/*
 * Exposes a single int GameId.
 */
namespace ArenaMode
{
    public interface IGameData
    { 
        int GameId { get; }
    }
}
