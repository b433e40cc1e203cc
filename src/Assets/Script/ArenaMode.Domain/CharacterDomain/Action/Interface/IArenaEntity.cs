/*
 * Core contract for every arena entity: an int id, tag, name, transform, collider and bush vision
 * handler, plus activation and removal flags. Because it extends IEntityGraphic and IUpdatable,
 * every entity can also be drawn and refreshed. Movement and rotation calls take a speed and a
 * force flag, next to the CanMove and CanRotate checks.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IArenaEntity : IEntityGraphic, IUpdatable
    {
        int ID { get; }
        bool IsActivated { get;  }
        EntityTag Tag { get; }
        IEntityTransform Transform { get; }
        IEntityCollider EntityCollider { get; }
        IEntityBushVision BushVisionHandler { get; }
        string Name { get; }
        /// <summary>
        /// There are two removal flags and two removal calls, SetRemoved and Remove.
        /// </summary>
        bool ShouldRemoved { get; }
        bool IsRemoved { get; }
        void SetID(int ID);
        void Initialize(Vector3 position, Quaternion rotation);
        void SetRemoved();
        void Remove();
        void SetActivated(bool value);
        void SetName(string name);
        void SetObjectTag(EntityTag tag);
        bool CanBeTargeted();
        bool CanMove();
        bool CanRotate();
        void CancelCurrentActions();
        void StopMovement();
        void StartMovement();
        /// <summary>
        /// Callers who omit the optional arguments get the move animation played at speed 1f with
        /// force false, in both this call and MoveToPosition.
        /// </summary>
        void MoveDirection(Vector3 direction, float speed, bool playMoveAnimation = true, float moveAnimationSpeed = 1f, bool force = false);
        void MoveToPosition(Vector3 position, float speed, bool playMoveAnimation = true, float moveAnimationSpeed = 1f, bool force = false);
        void RotateTo(Quaternion rotation, float speed, bool force = false);
        void SetPosition(Vector3 position);
        void SetRotation(Quaternion quaternion);
        /// <summary>
        /// Takes the same IColliderSize type that IArenaEntityData.ColliderSize exposes and
        /// IEntityCollider.SetColliderSize accepts.
        /// </summary>
        void ApplyColliderData(IColliderSize colliderSize);
    }
}
