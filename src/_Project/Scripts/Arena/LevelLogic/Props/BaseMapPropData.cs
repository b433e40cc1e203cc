using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BaseMapPropData", menuName = "Arena/CoreGameplay/Config/MapProp/BaseMapPropData", order = 0)]
    public class BaseMapPropData : ScriptableObject, IMapPropData
    {
        [SerializeField] private string propName;
        [SerializeField] private EntityTag tag;
        [SerializeField] private bool walkable;
        [SerializeField] private bool preventBulletGoThrough;
        [SerializeField] private SingleUnityLayer objectLayer;

        [SerializeField, Space]
        private string description;

        [SerializeField] private string iconPath;
        [SerializeField] private string avatarPath;
        [SerializeField] private string modelCode;
        [SerializeField] private string animatorCode;

        [SerializeField, Space]
        private Vector3 graphicPositionOffset;
        [SerializeField] private Quaternion graphicRotationOffset;

        [SerializeReference, Space]
        private AColliderSizeData colliderSize;

        [SerializeField, Space]
        private string entityLogicController;
        [SerializeField] private KeyValuePairData[] additionalData;

        public string ID => name;
        public string Name => propName;
        public EntityTag Tag => tag;
        public bool Walkable => walkable;
        public bool PreventBulletGoThrough => preventBulletGoThrough;
        public SingleUnityLayer ObjectLayer => objectLayer;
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
