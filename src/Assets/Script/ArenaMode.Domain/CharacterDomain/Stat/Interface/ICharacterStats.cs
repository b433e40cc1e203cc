/*
 * Contract for a character's full stat set. It is initialized from base stat data, changed by
 * single or batched modifiers and read per CharacterStatType as a total or a base value, with a
 * parameterless onStatsChanged event.
 */
using System;
using System.Collections.Generic;

namespace ArenaMode
{
    public interface ICharacterStats
    {
        event Action onStatsChanged;
        void Initialize(ICharacterBaseStatData statData);
        void AddStatModifier(CharacterStatModifier modifier);
        void RemoveStatModifier(CharacterStatModifier modifier);
        void AddStatModifiers(IEnumerable<CharacterStatModifier> modifiers);
        void RemoveStatModifiers(IEnumerable<CharacterStatModifier> modifiers);
        float GetStatTotal(CharacterStatType type);
        float GetStatBaseValue(CharacterStatType type);
    }
}
