/*
 * Adds a trigger sphere of a given radius to its GameObject and passes Unity's trigger stay and
 * exit callbacks on to whatever is subscribed to the two delegates.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BushVisionDetector : MonoBehaviour
    {
        public Action<Collider> onTriggerStay;
        public Action<Collider> onTriggerExit;

        private SphereCollider visionCollider;

        public void SetUp(float range)
        {
            // Reuses the collider on later calls, so calling SetUp again only resizes it.
            if (visionCollider == null)
            {
                visionCollider = gameObject.AddComponent<SphereCollider>();
            }
            visionCollider.isTrigger = true;
            visionCollider.radius = range;
        }

        private void OnTriggerStay(Collider other)
        {
            onTriggerStay?.Invoke(other);
        }

        private void OnTriggerExit(Collider other)
        {
            onTriggerExit?.Invoke(other);
        }
    }
}
