/*
 * Abstract networked transform for an entity. When the object starts on a client it sends a server
 * RPC carrying its local connection, and the server hands that connection to DoRequestSync so a
 * subclass can send that client the current state.
 */
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode
{
    public abstract class AEntityTransform : NetworkBehaviour, IEntityTransform
    {
        public abstract Vector3 Position { get; }

        public abstract Quaternion Rotation { get; }

        public abstract Vector3 FaceDirection { get; }

        public override void OnStartClient()
        {
            base.OnStartClient();

            ServerRpcRequestSync(LocalConnection);
        }

        /// <summary>
        /// RequireOwnership false lets every client, not only the owner, make this request.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        private void ServerRpcRequestSync(NetworkConnection connection)
        {
            DoRequestSync(connection);
        }

        /// <summary>
        /// Empty by default; runs on the server.
        /// </summary>
        protected virtual void DoRequestSync(NetworkConnection connection)
        {
            
        }

        public abstract void AIWarpPosition(Vector3 position);

        public abstract Transform GetTransform();

        public abstract void MoveDirection(Vector3 direction, float speed);

        public abstract void MoveToPosition(Vector3 destination, float speed);

        public abstract void RotateTo(Quaternion rotation, float speed);

        public abstract void SetPosition(Vector3 position);

        public abstract void SetRotation(Quaternion rotation);
    }
}
