/*
 * Contract for one boolean status: GetValue joins a base value with a list of bool modifiers under
 * a CharacterStatusLogic rule. SetBaseValue sets the base and the logic together, and SetModifiers
 * takes a whole sequence at once.
 */
using System.Collections.Generic;

namespace ArenaMode
{
    public interface ICharacterStatus
    {
        bool BaseValue { get; }
        CharacterStatusLogic Logic { get; }
        IEnumerable<bool> Modifiers { get; }
        bool GetValue();
        void AddModifier(bool value);
        void RemoveModifier(bool value);
        void SetBaseValue(bool value, CharacterStatusLogic logic);
        void SetModifiers(IEnumerable<bool> modifiers);
    }
}
