/*
 * Character definition asset. It adds name, tag, attack type, character type and class, sight
 * ranges, spell ids and base stats on top of the shared entity fields from `ScriptableEntityData`.
 * The tag defaults to `Unit`. Unset active or passive spell id arrays read as empty sequences
 * rather than null, so callers can enumerate them without checks. The id, description, model and
 * collider data come from the base class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableCharacterData", menuName = "Arena/CoreGameplay/Config/Character/ScriptableCharacterData", order = 0)]
    public class ScriptableCharacterData : ScriptableEntityData, IArenaCharacterData
    {
        [SerializeField] private string characterName;
        [SerializeField] private EntityTag tag = EntityTag.Unit;
        [SerializeField] private AttackType attackType;
        [SerializeField] private CharacterType characterType;
        [SerializeField] private CharacterClass characterClass;

        [SerializeField, Space]
        private float sightRange;
        /// <summary>
        /// Kept apart from `sightRange`, so the two ranges can be tuned separately.
        /// </summary>
        [SerializeField] private float bushSightRange;

        [SerializeField, Space]
        private string normalAttackSpellID;
        [SerializeField] private string[] activeSpellIDs;
        [SerializeField] private string[] passiveSpellIDs;

        [SerializeField, Space]
        private CharacterBaseStatData baseStats;

        public string Name => characterName;
        public EntityTag Tag => tag;
        public AttackType AttackType => attackType;
        public CharacterType CharacterType => characterType;
        public CharacterClass CharacterClass => characterClass;
        public float SightRange => sightRange;
        public float BushSightRange => bushSightRange;
        public string NormalAttackSpellID => normalAttackSpellID;
        /// <summary>
        /// A fresh empty array is returned each time the field is null.
        /// </summary>
        public IEnumerable<string> ActiveSpellIDs => activeSpellIDs ?? new string[0];
        public IEnumerable<string> PassiveSpellIDs => passiveSpellIDs ?? new string[0];
        /// <summary>
        /// Exposed through the interface, so callers see only `ICharacterBaseStatData` members.
        /// </summary>
        public ICharacterBaseStatData BaseStats => baseStats;
    }
}
