/*
 * Read-only equipment definition: display text, type and size, animation suffix, spell overrides,
 * extra spells, graphic code, controller name and extra data.
 */
using System.Collections.Generic;

namespace ArenaMode
{
    public interface IEquipmentData
    {
        string ID { get; }
        string Name { get; }
        string Description { get; }
        string IconPath { get; }
        EquipmentType EquipmentType { get; }
        EquipmentSize EquipmentSize { get; }
        string OverrideAnimationSuffix { get; }
        /// <summary>
        /// The override is flagged by a separate bool rather than by testing the
        /// OverrideNormalAttackID string.
        /// </summary>
        bool HasOverrideNormalAttackSpell { get; }
        string OverrideNormalAttackID { get; }
        IEnumerable<string> AdditionalSpells { get; }
        string GraphicCode { get; }
        string EquipmentController { get; }
        IEnumerable<KeyValuePairData> AdditionalDatas { get; }
    }
}
