/*
 * Holds the description, icon and avatar paths, model and animator codes, graphic offsets,
 * collider size, logic controller name and key/value data. Its id is the asset name, so renaming
 * the asset changes the id. Unset key/value data reads as an empty sequence, while an unassigned
 * collider size reads as null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    // The entity fields that character, projectile and map prop data share (IArenaEntityData).
    public abstract class ScriptableEntityData : ScriptableObject
    {
        [SerializeField, Space]
        private string description;

        [SerializeField] private string iconPath;
        [SerializeField] private string avatarPath;
        [SerializeField] private string modelCode;
        [SerializeField] private string animatorCode;

        [SerializeField, Space]
        private Vector3 graphicPositionOffset;
        /// <summary>
        /// Defaults to identity rather than the all-zero quaternion, so a newly created asset has
        /// no rotation offset.
        /// </summary>
        [SerializeField] private Quaternion graphicRotationOffset = Quaternion.identity;

        /// <summary>
        /// `SerializeReference` lets this field hold any concrete subclass of the abstract collider
        /// size type.
        /// </summary>
        [SerializeReference, Space]
        private AColliderSizeData colliderSize;

        [SerializeField, Space]
        private string entityLogicController;
        [SerializeField] private KeyValuePairData[] additionalData;

        public string ID => name;
        public string Description => description;
        public string IconPath => iconPath;
        public string AvatarPath => avatarPath;
        public string ModelCode => modelCode;
        public string AnimatorCode => animatorCode;
        public Vector3 GraphicPositionOffset => graphicPositionOffset;
        public Quaternion GraphicRotationOffset => graphicRotationOffset;
        public IColliderSize ColliderSize => colliderSize;
        public string EntityLogicController => entityLogicController;
        public IEnumerable<KeyValuePairData> AdditionalData => additionalData ?? new KeyValuePairData[0];
    }
}
