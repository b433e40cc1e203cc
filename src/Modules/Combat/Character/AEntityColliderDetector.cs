/*
 * Turns Unity's physics callbacks into C# events, passing the other collision or collider plus
 * this detector so a shared handler can tell detectors apart. Subclasses also build the collider
 * and name its actor.
 */
using UnityEngine;

namespace ArenaMode
{
    public abstract class AEntityColliderDetector : MonoBehaviour, IEntityColliderDetector
    {
        public event OnCollision onCollisionEnter;
        public event OnCollision onCollisionStay;
        public event OnCollision onCollisionExit;
        public event OnTrigger onTriggerEnter;
        public event OnTrigger onTriggerStay;
        public event OnTrigger onTriggerExit;

        public abstract void CreateCollider(IColliderSize colliderSizeData);

        public abstract GameObject GetActor();

        public abstract Collider GetCollider();

        /// <summary>
        /// Unity calls these messages by name; an override that skips the base call stops the
        /// matching event from firing.
        /// </summary>
        protected virtual void OnCollisionEnter(Collision other)
        {
            onCollisionEnter?.Invoke(other, this);
        }

        protected virtual void OnCollisionExit(Collision other)
        {
            onCollisionExit?.Invoke(other, this);
        }

        protected virtual void OnCollisionStay(Collision other)
        {
            onCollisionStay?.Invoke(other, this);
        }

        /// <summary>
        /// Trigger messages arrive only when one of the two colliders is a trigger and at least one
        /// has a Rigidbody.
        /// </summary>
        protected virtual void OnTriggerEnter(Collider other)
        {
            onTriggerEnter?.Invoke(other, this);
        }

        protected virtual void OnTriggerStay(Collider other)
        {
            onTriggerStay?.Invoke(other, this);
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            onTriggerExit?.Invoke(other, this);
        }
    }
}
