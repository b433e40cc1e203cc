/*
 * Serializable box collider dimensions: a center offset and a size that defaults to one unit per
 * axis, tagged as the Box collider type.
 */
using UnityEngine;

namespace ArenaMode
{
    [System.Serializable]
    public class BoxColliderSizeData : AColliderSizeData, IBoxColliderSize
    {
        [SerializeField] private Vector3 center;
        [SerializeField] private Vector3 size = Vector3.one;

        public Vector3 Center => center;
        public Vector3 Size => size;

        public override ColliderType GetColliderType() => ColliderType.Box;
    }
}
