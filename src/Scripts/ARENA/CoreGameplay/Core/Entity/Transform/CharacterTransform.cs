/*
 * Moves and turns a character's transform. The direction, destination and rotation helpers scale
 * by frame time, and moves go through MoveBy's block check, while the direct setters skip it.
 * AIWarpPosition also teleports an AIPath agent so pathfinding does not pull the body back.
 * DoRequestSync sends the current pose to one connection, which applies it unless it is the
 * server.
 */
using FishNet.Connection;
using FishNet.Object;
using Pathfinding;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CharacterTransform : AEntityTransform
    {
        /// <summary>
        /// Built once from the hard and soft block layers; props on other layers never stop
        /// movement.
        /// </summary>
        private static readonly int BlockingLayers = LayerMask.GetMask(Const.HARD_BLOCK_LAYER, Const.SOFT_BLOCK_LAYER);

        public override Vector3 Position => transform.position;
        public override Quaternion Rotation => transform.rotation;
        public override Vector3 FaceDirection => transform.forward;

        public override Transform GetTransform()
        {
            return transform;
        }

        public override void MoveDirection(Vector3 direction, float speed)
        {
            // Normalizing makes the distance depend only on speed and frame time; a zero vector
            // gives a zero step.
            MoveBy(direction.normalized * speed * Time.deltaTime);
        }

        public override void MoveToPosition(Vector3 destination, float speed)
        {
            // MoveTowards never overshoots, so the step shrinks to the remaining distance near the
            // end.
            MoveBy(Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime) - transform.position);
        }

        // On the Character layer the body keeps out of solid props and the boundary: a blocked step keeps its free axis and
        // slides along the solid. A dashing spell (its own layer) stops at solids itself; a body already inside one walks out.
        private void MoveBy(Vector3 step)
        {
            var radius = GetComponent<AEntityCollider>().GetBoundaryRadius();
            var free = gameObject.layer != LayerMask.NameToLayer(Const.DEFAULT_CHARACTER_LAYER) || IsBlocked(transform.position, radius);
            // Tries the full step, then its X part, then its Z part, and takes the first one that
            // is clear. For example, a step (1, 0, 1) with a wall along X falls back to (0, 0, 1).
            // The fallbacks drop Y.
            foreach (var next in new[] { step, new Vector3(step.x, 0, 0), new Vector3(0, 0, step.z) })
            {
                if (free || !IsBlocked(transform.position + next, radius))
                {
                    transform.position += next;
                    return;
                }
            }
        }

        private static bool IsBlocked(Vector3 position, float radius)
        {
            // The sphere is lifted by its radius so its bottom sits at the position's height;
            // trigger colliders are ignored.
            return Physics.OverlapSphere(position + Vector3.up * radius, radius, BlockingLayers, QueryTriggerInteraction.Ignore).Length > 0;
        }

        public override void RotateTo(Quaternion rotation, float speed)
        {
            // Lerp eases toward the target and slows as it gets close; once speed times frame time
            // reaches 1 it snaps straight to the target.
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, speed * Time.deltaTime);
        }

        public override void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public override void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        public override void AIWarpPosition(Vector3 position)
        {
            transform.position = position;
            if (TryGetComponent<AIPath>(out var agent))
            {
                agent.Teleport(position);
            }
        }

        protected override void DoRequestSync(NetworkConnection connection)
        {
            TargetRpcSyncTransform(connection, transform.position, transform.rotation);
        }

        [TargetRpc]
        private void TargetRpcSyncTransform(NetworkConnection connection, Vector3 position, Quaternion rotation)
        {
            if (IsServer)
            {
                return;
            }

            transform.SetPositionAndRotation(position, rotation);
        }
    }
}
