/*
 * Read-only character definition that adds an id, combat classification, sight ranges, spell ids
 * and base stats to the shared entity data.
 */
namespace ArenaMode
{
    public interface IArenaCharacterData : IArenaEntityData
    {
        string ID { get; }
        AttackType AttackType { get; }
        CharacterType CharacterType { get; }
        CharacterClass CharacterClass { get; }
        float SightRange { get; }
        float BushSightRange { get; }
        /// <summary>
        /// Spells are named by string id: exactly one normal attack, plus any number of active and
        /// passive spells as sequences.
        /// </summary>
        string NormalAttackSpellID { get; }
        System.Collections.Generic.IEnumerable<string> ActiveSpellIDs { get; }
        System.Collections.Generic.IEnumerable<string> PassiveSpellIDs { get; }
        ICharacterBaseStatData BaseStats { get; }
    }
}
