/*
 * Minimal prop contract: whether it is walkable and whether it prevents bullets going through.
 */
namespace ArenaMode
{
    public interface IStaticMapProp
    {
        bool Walkable { get; }
        bool PreventBulletGoThrough { get; }
    }
}
