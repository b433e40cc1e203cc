/*
 * Power-up entity data that adds an id and a PowerUpBuffID string.
 */
namespace ArenaMode
{
    public interface IPowerUpEntityData : IArenaEntityData
    {
        string ID { get; }
        string PowerUpBuffID { get; }
    }
}
