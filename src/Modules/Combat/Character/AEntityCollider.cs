/*
 * Abstract networked collider wrapper: subclasses toggle, resize and set trigger mode, and expose
 * the Rigidbody and a boundary radius.
 */
using FishNet.Object;
using UnityEngine;

namespace ArenaMode
{
    public abstract class AEntityCollider : NetworkBehaviour, IEntityCollider
    {
        /// <summary>
        /// Set in the Inspector; ColliderDetector is null when this is left unassigned.
        /// </summary>
        [SerializeField] private AEntityColliderDetector colliderDetector;

        public IEntityColliderDetector ColliderDetector => colliderDetector;

        public abstract void SetColliderActive(bool value);

        public abstract void SetColliderIsTrigger(bool value);

        public abstract void SetColliderSize(IColliderSize colliderSize);

        public abstract Rigidbody GetRigidbody();

        public abstract float GetBoundaryRadius();
    }
}
