/*
 * Equipment definition asset exposed as `IEquipmentData`, with its id taken from the asset name.
 * It carries display data (name, description, icon), type and size, and an optional animation
 * suffix. It can also replace the wearer's normal attack spell and grant extra spells. It names a
 * graphic code and a controller, plus free-form key/value data. Unset spell or key/value arrays
 * read as empty sequences.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableEquipmentData", menuName = "Arena/CoreGameplay/Config/Equipment/ScriptableEquipmentData", order = 0)]
    public class ScriptableEquipmentData : ScriptableObject, IEquipmentData
    {
        [SerializeField] private string equipmentName;
        [SerializeField] private string description;
        [SerializeField] private string iconPath;
        [SerializeField] private EquipmentType equipmentType;
        [SerializeField] private EquipmentSize equipmentSize;
        [SerializeField] private string overrideAnimationSuffix;

        /// <summary>
        /// `overrideNormalAttackID` is paired with this flag, so callers can tell whether an
        /// override is requested.
        /// </summary>
        [SerializeField, Space]
        private bool hasOverrideNormalAttackSpell;
        [SerializeField] private string overrideNormalAttackID;
        /// <summary>
        /// Ids of extra spells granted by the equipment.
        /// </summary>
        [SerializeField] private string[] additionalSpells;

        [SerializeField, Space]
        private string graphicCode;
        [SerializeField] private string equipmentController;
        [SerializeField] private KeyValuePairData[] additionalDatas;

        public string ID => name;
        public string Name => equipmentName;
        public string Description => description;
        public string IconPath => iconPath;
        public EquipmentType EquipmentType => equipmentType;
        public EquipmentSize EquipmentSize => equipmentSize;
        public string OverrideAnimationSuffix => overrideAnimationSuffix;
        public bool HasOverrideNormalAttackSpell => hasOverrideNormalAttackSpell;
        public string OverrideNormalAttackID => overrideNormalAttackID;
        /// <summary>
        /// Null arrays become new empty arrays, so enumeration never hits null.
        /// </summary>
        public IEnumerable<string> AdditionalSpells => additionalSpells ?? new string[0];
        public string GraphicCode => graphicCode;
        public string EquipmentController => equipmentController;
        public IEnumerable<KeyValuePairData> AdditionalDatas => additionalDatas ?? new KeyValuePairData[0];
    }
}
