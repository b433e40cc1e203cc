/*
 * Serializable base for collider size data; each subclass reports its collider shape.
 */
namespace ArenaMode
{
    [System.Serializable]
    public abstract class AColliderSizeData : IColliderSize
    {
        public abstract ColliderType GetColliderType();
    }
}
