/*
 * Base contract for collider dimensions, reporting its ColliderType through GetColliderType.
 */
namespace ArenaMode
{
    public interface IColliderSize
    {
        ColliderType GetColliderType();
    }
}
