/*
 * Box collider dimensions: a center and a size vector.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IBoxColliderSize : IColliderSize
    {
        Vector3 Center { get; }
        Vector3 Size { get; }
    }
}
