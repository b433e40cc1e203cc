/*
 * Shared read-only data for any entity: display text, icon and avatar paths, model and animator
 * codes, graphic offsets, collider size, a logic controller name and extra key-value pairs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode
{
    public interface IArenaEntityData
    {
        string Name { get; }
        EntityTag Tag { get; }
        string Description { get; }
        string IconPath { get; }
        string AvatarPath { get; }
        string ModelCode { get; }
        string AnimatorCode { get; }
        /// <summary>
        /// These offsets have the same types as the offset parameters of
        /// IEntityGraphic.LoadGraphic.
        /// </summary>
        Vector3 GraphicPositionOffset { get; }
        Quaternion GraphicRotationOffset { get; }
        IColliderSize ColliderSize { get; }
        string EntityLogicController { get; }
        IEnumerable<KeyValuePairData> AdditionalData { get; }
    }
}
