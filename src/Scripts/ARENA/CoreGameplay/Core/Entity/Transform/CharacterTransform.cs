using FishNet.Connection;
using FishNet.Object;
using Pathfinding;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CharacterTransform : AEntityTransform
    {
        public override Vector3 Position => transform.position;
        public override Quaternion Rotation => transform.rotation;
        public override Vector3 FaceDirection => transform.forward;

        public override Transform GetTransform()
        {
            return transform;
        }

        public override void MoveDirection(Vector3 direction, float speed)
        {
            transform.position += direction.normalized * speed * Time.deltaTime;
        }

        public override void MoveToPosition(Vector3 destination, float speed)
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }

        public override void RotateTo(Quaternion rotation, float speed)
        {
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
