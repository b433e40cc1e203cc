/*
 * Links a collider to the entity GameObject it belongs to and can replace that collider with a new
 * shape. The actor and the collider are looked up lazily and cached, falling back to the nearest
 * parent IArenaEntity and the collider on this object. CreateCollider destroys the current
 * collider and adds a capsule, sphere or box that matches the size data, carrying over the old
 * enabled and trigger state.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class EntityColliderDetector : AEntityColliderDetector
    {
        [SerializeField] private GameObject actor;
        [SerializeField] private Collider detectorCollider;
        [SerializeField] private bool isTrigger;

        public override GameObject GetActor()
        {
            // The search runs only while actor is unset; if no parent entity is found, null is
            // returned and the search runs again on the next call.
            if (actor == null && GetComponentInParent<IArenaEntity>() is Component entity)
            {
                actor = entity.gameObject;
            }
            return actor;
        }

        public override Collider GetCollider()
        {
            if (detectorCollider == null)
            {
                detectorCollider = GetComponent<Collider>();
            }
            return detectorCollider;
        }

        public override void CreateCollider(IColliderSize colliderSizeData)
        {
            var current = GetCollider();
            // Without an existing collider, the new one starts enabled and takes the serialized
            // isTrigger flag.
            var wasEnabled = current == null || current.enabled;
            var trigger = current != null ? current.isTrigger : isTrigger;
            if (current != null)
            {
                // DestroyImmediate removes the old component at once, so two colliders never sit
                // on the object together, even for the rest of the frame.
                DestroyImmediate(current);
            }

            switch (colliderSizeData)
            {
                // Capsule is checked first, so a type that implements several size interfaces
                // takes the first case it matches.
                case ICapsuleColliderSize capsule:
                    var capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
                    capsuleCollider.center = capsule.Center;
                    capsuleCollider.radius = capsule.Radius;
                    capsuleCollider.height = capsule.Height;
                    detectorCollider = capsuleCollider;
                    break;
                case ISphereColliderSize sphere:
                    var sphereCollider = gameObject.AddComponent<SphereCollider>();
                    sphereCollider.center = sphere.Center;
                    sphereCollider.radius = sphere.Radius;
                    detectorCollider = sphereCollider;
                    break;
                case IBoxColliderSize box:
                    var boxCollider = gameObject.AddComponent<BoxCollider>();
                    boxCollider.center = box.Center;
                    boxCollider.size = box.Size;
                    detectorCollider = boxCollider;
                    break;
                default:
                    // Size data of an unknown type leaves the object with no collider, and the
                    // carried-over flags are not applied.
                    detectorCollider = null;
                    return;
            }

            detectorCollider.isTrigger = trigger;
            detectorCollider.enabled = wasEnabled;
        }
    }
}
