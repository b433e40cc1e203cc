/*
 * Contract for an entity's position, rotation and face direction. It has direct setters,
 * speed-based rotate and move calls, and a separate AIWarpPosition.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IEntityTransform
    {
        Vector3 Position { get; }
        Quaternion Rotation { get; }
        Vector3 FaceDirection { get; }
        Transform GetTransform();
        void RotateTo(Quaternion rotation, float speed);
        void SetPosition(Vector3 position);
        void SetRotation(Quaternion rotation);
        void MoveDirection(Vector3 direction, float speed);
        void MoveToPosition(Vector3 destination, float speed);
        void AIWarpPosition(Vector3 position);
    }
}
