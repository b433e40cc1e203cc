/*
 * Collider wrapper for projectiles that passes enable, trigger and size changes to the
 * ColliderDetector's collider, doing nothing when either is missing, and has no Rigidbody.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ProjectileColliderController : AEntityCollider
    {
        public override float GetBoundaryRadius()
        {
            if (ColliderDetector.GetCollider() == null) return 0;
            // The radius of a sphere that encloses the bounds box: a size of (2, 2, 1) gives a
            // diagonal of 3 and a radius of 1.5.
            return ColliderDetector.GetCollider().bounds.size.magnitude / 2f;
        }

        public override Rigidbody GetRigidbody()
        {
            // Always null, so callers must not rely on a Rigidbody.
            return null;
        }

        public override void SetColliderActive(bool value)
        {
            if (ColliderDetector != null && ColliderDetector.GetCollider() != null)
                ColliderDetector.GetCollider().enabled = value;
        }

        public override void SetColliderIsTrigger(bool value)
        {
            if (ColliderDetector != null && ColliderDetector.GetCollider() != null)
                ColliderDetector.GetCollider().isTrigger = value;
        }

        public override void SetColliderSize(IColliderSize colliderSize)
        {
            // A null size is only logged; a valid one makes the detector build the collider.
            if (colliderSize == null)
            {
                Debug.LogWarning("Collider size is null");
                return;
            }
            if(ColliderDetector != null)
                ColliderDetector.CreateCollider(colliderSize);
        }
    }
}
