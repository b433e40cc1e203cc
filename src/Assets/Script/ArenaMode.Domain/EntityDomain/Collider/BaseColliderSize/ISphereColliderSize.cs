/*
 * Sphere collider dimensions: a center vector and a float radius.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface ISphereColliderSize : IColliderSize
    {
        Vector3 Center { get; }
        float Radius { get; }
    }
}
