// Stand-in for A* Pathfinding Project (Aron Granberg): AIPath moving straight to its destination, with its helper components.
using System;
using UnityEngine;

namespace Pathfinding
{
    public class AutoRepathPolicy
    {
        public enum Mode
        {
            Never,
            EveryNSeconds,
            Dynamic
        }

        public Mode mode = Mode.Dynamic;
        public float period = 2f;
    }

    /// <summary>
    /// Walks straight toward destination with no path search, sliding along one axis when blocked;
    /// the A* AIPath follows a path its Seeker computes over a graph.
    /// </summary>
    public class AIPath : MonoBehaviour
    {
        public float radius = 0.5f;
        public float height = 2f;
        public float maxSpeed = 1f;
        public float maxAcceleration = -2.5f;
        public float rotationSpeed = 360f;
        public float endReachedDistance = 0.2f;
        public bool canMove = true;
        public bool canSearch = true;
        public bool isStopped;
        public AutoRepathPolicy autoRepath = new AutoRepathPolicy();
        public Action onSearchPath;

        private static readonly int ObstacleLayers = LayerMask.GetMask("HardBlock", "SoftBlock");

        private Vector3 target = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        private float repathTime;

        public Vector3 destination
        {
            get => target;
            set => target = value;
        }

        /// <summary>
        /// Always false here, whereas the A* version reports true while a path request is in
        /// progress.
        /// </summary>
        public bool pathPending => false;

        public bool reachedEndOfPath => HasDestination && DistanceToDestination() <= endReachedDistance;

        private bool HasDestination => !float.IsPositiveInfinity(target.x);

        public void Teleport(Vector3 newPosition)
        {
            transform.position = newPosition;
        }

        private float DistanceToDestination()
        {
            var offset = target - transform.position;
            offset.y = 0;
            return offset.magnitude;
        }

        private void Update()
        {
            if (canSearch && autoRepath.mode != AutoRepathPolicy.Mode.Never && HasDestination)
            {
                repathTime += Time.deltaTime;
                if (repathTime >= autoRepath.period)
                {
                    repathTime = 0;
                    onSearchPath?.Invoke();
                }
            }

            if (!canMove || isStopped || !HasDestination || reachedEndOfPath)
            {
                return;
            }

            var offset = target - transform.position;
            offset.y = 0;
            var step = offset.normalized * Mathf.Min(maxSpeed * Time.deltaTime, offset.magnitude);
            var stuck = IsBlocked(transform.position);
            foreach (var next in new[] { step, new Vector3(step.x, 0, 0), new Vector3(0, 0, step.z) })
            {
                if (stuck || !IsBlocked(transform.position + next))
                {
                    transform.position += next;
                    break;
                }
            }
            transform.rotation = Quaternion.LookRotation(offset);
        }

        // The graph leaves out the solid colliders of the obstacle layers: a step never enters one, it keeps its free axis
        private bool IsBlocked(Vector3 position)
        {
            return Physics.OverlapSphere(position + Vector3.up * radius, radius, ObstacleLayers, QueryTriggerInteraction.Ignore).Length > 0;
        }
    }

    public class Seeker : MonoBehaviour
    {
    }

    public class FunnelModifier : MonoBehaviour
    {
        public bool unwrap;
    }
}
