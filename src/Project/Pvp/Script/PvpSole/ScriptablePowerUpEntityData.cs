/*
 * Editor-configured asset that describes one power-up entity and implements IPowerUpEntityData.
 * The values are set in private serialized fields and exposed through read-only properties. Its
 * name, tag, buff id, description, icon, model and animator codes, graphic offsets, collider size
 * and logic controller name give other code what it needs to present and create the power-up.
 */
using ArenaMode.CoreGameplay;
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    [CreateAssetMenu(fileName = "ScriptablePowerUpEntityData", menuName = "Arena/PvpGameplay/Config/Entity/ScriptablePowerUpEntityData", order = 0)]
    public class ScriptablePowerUpEntityData : ScriptableObject, IPowerUpEntityData {
        [SerializeField] private string powerUpName;
        [SerializeField] private EntityTag tag;

        [SerializeField] private string powerUpBuffID;

        [SerializeField, Space]
        private string description;

        [SerializeField] private string iconPath;
        [SerializeField] private string modelCode;
        [SerializeField] private string animatorCode;
        
        [SerializeField, Space]
        private Vector3 graphicPositionOffset;
        [SerializeField] private Quaternion graphicRotationOffset;
        
        /// <summary>
        /// SerializeReference lets this field store any concrete subclass of AColliderSizeData,
        /// which a plain SerializeField on an abstract type would not allow.
        /// </summary>
        [SerializeReference, Space]
        private AColliderSizeData colliderSize;

        [SerializeField, Space]
        private string entityLogicController;

        /// <summary>
        /// The ID is the asset's own object name, so renaming the asset changes the ID.
        /// </summary>
        public string ID => name;
        public string PowerUpBuffID => powerUpBuffID;
        public string Name => powerUpName;
        public EntityTag Tag => tag;
        public string Description => description;
        public string IconPath => iconPath;
        /// <summary>
        /// AvatarPath and AdditionalData have no setter and no initializer, so they always return
        /// null.
        /// </summary>
        public string AvatarPath { get; }
        public string ModelCode => modelCode;
        public string AnimatorCode => animatorCode;
        public Vector3 GraphicPositionOffset => graphicPositionOffset;
        public Quaternion GraphicRotationOffset => graphicRotationOffset;
        public IColliderSize ColliderSize => colliderSize;
        public string EntityLogicController => entityLogicController;
        public IEnumerable<KeyValuePairData> AdditionalData { get; }
    }
}
