/*
 * Collider adapter for level props. Like the character version it works through ColliderDetector,
 * but it reports no Rigidbody and measures the boundary as half the diagonal of the bounds.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LevelPropColliderController : AEntityCollider
    {
        public Collider PropCollider => ColliderDetector.GetCollider();

        public override float GetBoundaryRadius()
        {
            if (PropCollider == null) return 0;
            // Half the 3D diagonal reaches every corner; a 2×2×2 box gives about 1.73.
            return PropCollider.bounds.size.magnitude / 2f;
        }

        public override Rigidbody GetRigidbody()
        {
            return null;
        }

        public override void SetColliderActive(bool value)
        {
            if (PropCollider != null)
                PropCollider.enabled = value;
        }

        public override void SetColliderIsTrigger(bool value)
        {
            if (PropCollider != null)
                PropCollider.isTrigger = value;
        }

        public override void SetColliderSize(IColliderSize colliderSize)
        {
            if (colliderSize == null)
            {
                Debug.LogWarning("Collider size is null");
                return;
            }
            ColliderDetector.CreateCollider(colliderSize);
        }
    }
}
