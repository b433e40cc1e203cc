/*
 * Contract that relays Unity collision and trigger enter, stay and exit events. Each event passes
 * the detector itself, so one handler can serve several detectors. It builds its collider from a
 * collider size and exposes both the collider and its actor GameObject.
 */
using UnityEngine;

namespace ArenaMode
{
    public delegate void OnCollision(Collision other, IEntityColliderDetector collisionDetector);
    public delegate void OnTrigger(Collider collider, IEntityColliderDetector collisionDetector);
    public interface IEntityColliderDetector
    {
        event OnCollision onCollisionEnter;
        event OnCollision onCollisionStay;
        event OnCollision onCollisionExit;
        event OnTrigger onTriggerEnter;
        event OnTrigger onTriggerStay;
        event OnTrigger onTriggerExit;
        void CreateCollider(IColliderSize colliderSizeData);
        Collider GetCollider();
        GameObject GetActor();
    }
}
