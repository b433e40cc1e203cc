using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableCharacterData", menuName = "Arena/CoreGameplay/Config/Character/ScriptableCharacterData", order = 0)]
    public class ScriptableCharacterData : ScriptableObject, IArenaCharacterData
    {
        [SerializeField] private string characterName;
        [SerializeField] private EntityTag tag = EntityTag.Unit;
        [SerializeField] private AttackType attackType;
        [SerializeField] private CharacterType characterType;
        [SerializeField] private CharacterClass characterClass;

        [SerializeField, Space]
        private string description;

        [SerializeField] private string iconPath;
        [SerializeField] private string avatarPath;
        [SerializeField] private string modelCode;
        [SerializeField] private string animatorCode;

        [SerializeField, Space]
        private Vector3 graphicPositionOffset;
        [SerializeField] private Quaternion graphicRotationOffset = Quaternion.identity;

        [SerializeReference, Space]
        private AColliderSizeData colliderSize;

        [SerializeField, Space]
        private float sightRange;
        [SerializeField] private float bushSightRange;

        [SerializeField, Space]
        private string normalAttackSpellID;
        [SerializeField] private string[] activeSpellIDs;
        [SerializeField] private string[] passiveSpellIDs;

        [SerializeField, Space]
        private CharacterBaseStatData baseStats;

        [SerializeField, Space]
        private string entityLogicController;
        [SerializeField] private KeyValuePairData[] additionalData;

        public string ID => name;
        public string Name => characterName;
        public EntityTag Tag => tag;
        public AttackType AttackType => attackType;
        public CharacterType CharacterType => characterType;
        public CharacterClass CharacterClass => characterClass;
        public string Description => description;
        public string IconPath => iconPath;
        public string AvatarPath => avatarPath;
        public string ModelCode => modelCode;
        public string AnimatorCode => animatorCode;
        public Vector3 GraphicPositionOffset => graphicPositionOffset;
        public Quaternion GraphicRotationOffset => graphicRotationOffset;
        public IColliderSize ColliderSize => colliderSize;
        public float SightRange => sightRange;
        public float BushSightRange => bushSightRange;
        public string NormalAttackSpellID => normalAttackSpellID;
        public IEnumerable<string> ActiveSpellIDs => activeSpellIDs ?? new string[0];
        public IEnumerable<string> PassiveSpellIDs => passiveSpellIDs ?? new string[0];
        public ICharacterBaseStatData BaseStats => baseStats;
        public string EntityLogicController => entityLogicController;
        public IEnumerable<KeyValuePairData> AdditionalData => additionalData ?? new KeyValuePairData[0];
    }
}
