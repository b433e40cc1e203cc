/*
 * Transform controller for props that never move: position, rotation and facing are read straight
 * from the Unity transform, only SetPosition and SetRotation change them, and movement, rotation
 * and AI warp calls do nothing.
 */
using UnityEngine;

namespace ArenaMode
{
    public class HardPropTransformController : AEntityTransform
    {
        public override Vector3 Position => transform.position;
        public override Quaternion Rotation => transform.rotation;
        public override Vector3 FaceDirection => transform.forward;

        public override void AIWarpPosition(Vector3 position) {}

        public override Transform GetTransform()
        {
            return transform;
        }

        /// <summary>
        /// ArenaEntity.MoveDirection still starts the run animation after this empty call when
        /// CanMove passes.
        /// </summary>
        public override void MoveDirection(Vector3 direction, float speed) {}

        public override void MoveToPosition(Vector3 destination, float speed) {}

        public override void RotateTo(Quaternion rotation, float speed) {}

        public override void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public override void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }
    }
}
