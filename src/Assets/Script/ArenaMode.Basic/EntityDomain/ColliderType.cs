/*
 * Collider shape kinds: box, sphere and capsule, numbered 0 to 2.
 */
namespace ArenaMode
{
    public enum ColliderType
    {
        Box = 0,
        Sphere = 1,
        Capsule = 2,
    }
}
