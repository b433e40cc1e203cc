/*
 * Serializable sphere collider dimensions: a center offset and a radius that defaults to 0.5,
 * tagged as the Sphere collider type.
 */
using UnityEngine;

namespace ArenaMode
{
    [System.Serializable]
    public class SphereColliderSizeData : AColliderSizeData, ISphereColliderSize
    {
        [SerializeField] private Vector3 center;
        [SerializeField] private float radius = 0.5f;

        public Vector3 Center => center;
        public float Radius => radius;

        public override ColliderType GetColliderType() => ColliderType.Sphere;
    }
}
