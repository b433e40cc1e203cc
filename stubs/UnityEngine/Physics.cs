// Stand-in for UnityEngine (Unity engine): physics queries and trigger messages without a physics engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        static readonly List<Collider> s_Colliders = new List<Collider>();
        static Dictionary<(Collider, Collider), bool> s_Pairs = new Dictionary<(Collider, Collider), bool>();

        internal static void Register(Collider c) => s_Colliders.Add(c);

        static List<Collider> Live()
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            return s_Colliders.FindAll(c => c.IsLive);
        }

        static bool Passes(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger && q == QueryTriggerInteraction.Ignore) return false;
            return true;
        }

        static Collider[] Overlap(Shape shape, int layerMask, QueryTriggerInteraction q)
        {
            var result = new List<Collider>();
            foreach (var c in Live()) if (Passes(c, layerMask, q) && shape.Overlaps(c.GetShape())) result.Add(c);
            return result.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Shape.Sphere(position, radius), layerMask, queryTriggerInteraction);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Shape.Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var ray = new Ray(origin, direction);
            hitInfo = default;
            bool found = false;
            foreach (var c in Live())
            {
                if (Passes(c, layerMask, queryTriggerInteraction) && c.Raycast(ray, out var hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>
        /// This runs once per PlayerLoop.Tick, after LateUpdate. Unity instead sends trigger
        /// messages during its fixed-timestep physics step.
        /// </summary>
        internal static void UpdateTriggers()
        {
            var live = Live();
            var bounds = new Bounds[live.Count];
            var shapes = new Shape[live.Count];
            for (int i = 0; i < live.Count; i++) { shapes[i] = live[i].GetShape(); bounds[i] = shapes[i].Bounds(); }
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider x = live[i], y = live[j];
                    // A pair counts as touching when either collider is a trigger and their shapes
                    // overlap, with no Rigidbody needed. Unity sends trigger messages only when at
                    // least one of the two colliders has a Rigidbody.
                    if (!x.isTrigger && !y.isTrigger) continue;
                    if (Compound(x, y) || !bounds[i].Intersects(bounds[j]) || !shapes[i].Overlaps(shapes[j])) continue;
                    var key = x.GetInstanceID() < y.GetInstanceID() ? (x, y) : (y, x);
                    now[key] = true;
                }
            }
            var previous = s_Pairs;
            s_Pairs = now;
            foreach (var key in now.Keys) Notify(key.Item1, key.Item2, previous.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var key in previous.Keys) if (!now.ContainsKey(key)) Notify(key.Item1, key.Item2, "OnTriggerExit");
        }

        static bool Compound(Collider x, Collider y)
        {
            if (x.gameObject == y.gameObject) return true;
            Rigidbody rx = x.attachedRigidbody, ry = y.attachedRigidbody;
            if (rx != null || ry != null) return rx == ry;
            return x.transform.IsChildOf(y.transform) || y.transform.IsChildOf(x.transform);
        }

        static void Notify(Collider x, Collider y, string message)
        {
            Send(x, y, message);
            Send(y, x, message);
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (self.gameObject == null || self.gameObject.m_Destroyed) return;
            SendTo(self.gameObject, other, message);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) SendTo(rb.gameObject, other, message);
        }

        static void SendTo(GameObject go, Collider other, string message)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed) Messages.Send(c, message, other);
            }
        }

        internal static void ResetState()
        {
            s_Colliders.Clear();
            s_Pairs.Clear();
        }
    }
}
