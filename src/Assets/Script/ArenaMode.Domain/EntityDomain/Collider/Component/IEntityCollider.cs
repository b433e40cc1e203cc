/*
 * Contract for an entity's collider: its detector, boundary radius, size, active and trigger
 * switches, and the Unity Rigidbody.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IEntityCollider
    {
        IEntityColliderDetector ColliderDetector { get;  }
        float GetBoundaryRadius();
        void SetColliderSize(IColliderSize colliderSize);
        void SetColliderActive(bool value);
        void SetColliderIsTrigger(bool value);
        Rigidbody GetRigidbody();
    }
}
