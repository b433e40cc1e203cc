/*
 * Projectile data: the shared entity data plus a string id.
 */
namespace ArenaMode
{
    public interface IProjectileData : IArenaEntityData
    {
        string ID { get; }
    }
}
