/*
 * Serializable capsule collider dimensions: a center offset, a radius (default 0.5) and a height
 * (default 2), tagged as the Capsule collider type. EntityColliderDetector copies these onto a
 * CapsuleCollider.
 */
using UnityEngine;

namespace ArenaMode
{
    [System.Serializable]
    public class CapsuleColliderSizeData : AColliderSizeData, ICapsuleColliderSize
    {
        [SerializeField] private Vector3 center;
        [SerializeField] private float radius = 0.5f;
        [SerializeField] private float height = 2f;

        public Vector3 Center => center;
        public float Radius => radius;
        public float Height => height;

        public override ColliderType GetColliderType() => ColliderType.Capsule;
    }
}
