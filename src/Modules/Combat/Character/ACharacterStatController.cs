/*
 * Abstract networked stat holder: subclasses take base values through Initialize, add or remove
 * modifiers singly or in batches, and report base and total values per stat type.
 */
using FishNet.Object;

namespace ArenaMode
{
    public abstract class ACharacterStatController : NetworkBehaviour, ICharacterStats
    {
        public event System.Action onStatsChanged;

        /// <summary>
        /// Subclasses call this after changing stats; with no subscribers the event is null and
        /// nothing runs.
        /// </summary>
        protected void RaiseOnStatsChanged()
        {
            onStatsChanged?.Invoke();
        }

        public abstract void AddStatModifier(CharacterStatModifier modifier);

        public abstract void AddStatModifiers(System.Collections.Generic.IEnumerable<CharacterStatModifier> modifiers);

        public abstract float GetStatBaseValue(CharacterStatType type);

        public abstract float GetStatTotal(CharacterStatType type);

        public abstract void Initialize(ICharacterBaseStatData statData);

        public abstract void RemoveStatModifier(CharacterStatModifier modifier);

        public abstract void RemoveStatModifiers(System.Collections.Generic.IEnumerable<CharacterStatModifier> modifiers);
    }
}
