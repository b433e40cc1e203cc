/*
 * Contract for a character's set of boolean statuses, read per CharacterStatusType either directly
 * or as a Task, and changed by single or batched modifiers. Unlike ICharacterStats.Initialize,
 * Initialize here takes no data; onStatusesChanged is a parameterless Action.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ArenaMode
{
    public interface ICharacterStatuses
    {
        event Action onStatusesChanged;
        Task<bool> GetStatusValueAsync(CharacterStatusType status);
        bool GetStatusValue(CharacterStatusType status);
        void Initialize();
        void AddStatusModifier(CharacterStatusModifier modifier);
        void RemoveStatusModifier(CharacterStatusModifier modifier);
        void AddStatusModifiers(IEnumerable<CharacterStatusModifier> modifiers);
        void RemoveStatusModifiers(IEnumerable<CharacterStatusModifier> modifiers);
    }
}
