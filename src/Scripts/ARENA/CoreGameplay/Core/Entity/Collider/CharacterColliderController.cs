/*
 * Collider adapter for characters. It reaches the collider through ColliderDetector and
 * null-checks both before each change, so calls on an entity without a detector or collider do
 * nothing. Resizing passes the shape to the detector, which replaces the collider.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CharacterColliderController : AEntityCollider
    {
        public override float GetBoundaryRadius()
        {
            if (ColliderDetector == null || ColliderDetector.GetCollider() == null) return 0;
            var extents = ColliderDetector.GetCollider().bounds.extents;
            // Uses the larger horizontal half-extent of the world bounds and ignores height; for
            // example, extents (0.5, 1, 0.3) give 0.5.
            return Mathf.Max(extents.x, extents.z);
        }

        public override Rigidbody GetRigidbody()
        {
            return GetComponent<Rigidbody>();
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
            if (colliderSize == null)
            {
                Debug.LogWarning("Collider size is null");
                return;
            }
            if (ColliderDetector != null)
                ColliderDetector.CreateCollider(colliderSize);
        }
    }
}
