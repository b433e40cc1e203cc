/*
 * Finds descendant transforms by name. It searches the hierarchy depth-first and caches each hit,
 * so later lookups of the same name skip the search.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.GamePlay
{
    public class BaseBoneManager : MonoBehaviour
    {
        private readonly Dictionary<string, Transform> bones = new Dictionary<string, Transform>();

        public Transform GetBone(string boneName)
        {
            // A null or empty name resolves to this object's own transform instead of failing.
            if (string.IsNullOrEmpty(boneName))
            {
                return transform;
            }

            // A cached transform that has since been destroyed compares equal to null in Unity, so
            // the lookup falls through to a fresh search.
            if (bones.TryGetValue(boneName, out var bone) && bone != null)
            {
                return bone;
            }

            bone = FindBone(transform, boneName);
            // Misses are not cached, so a name that is absent from the hierarchy is searched again
            // on every call.
            if (bone != null)
            {
                bones[boneName] = bone;
            }
            return bone;
        }

        /// <summary>
        /// The search is pre-order: each child is checked before its descendants, so with duplicate
        /// names the first one in child order wins.
        /// </summary>
        private static Transform FindBone(Transform parent, string boneName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                if (child.name == boneName)
                {
                    return child;
                }

                var found = FindBone(child, boneName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
