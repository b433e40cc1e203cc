/*
 * Collider controller for static props that wraps one assigned Collider and reports no Rigidbody.
 */
using UnityEngine;

namespace ArenaMode
{
    public class HardPropColliderController : AEntityCollider
    {
        [SerializeField] private Collider propCollider;

        public override float GetBoundaryRadius()
        {
            if (propCollider == null) return 0;
            // Half the bounds diagonal: a 2×2×2 box gives about 1.73.
            return propCollider.bounds.size.magnitude / 2f;
        }

        public override Rigidbody GetRigidbody()
        {
            return null;
        }

        public override void SetColliderActive(bool value)
        {
            propCollider.enabled = value;
        }

        public override void SetColliderIsTrigger(bool value)
        {
            propCollider.isTrigger = value;
        }

        /// <summary>
        /// Size changes are ignored; the collider keeps its authored shape.
        /// </summary>
        public override void SetColliderSize(IColliderSize colliderSize)
        {
        }
    }
}
