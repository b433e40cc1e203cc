/*
 * Capsule dimensions that reuse the sphere's center and radius and add a height.
 */
namespace ArenaMode
{
    public interface ICapsuleColliderSize : ISphereColliderSize
    {
        float Height { get; }
    }
}
