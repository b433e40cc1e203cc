/*
 * Holds a boolean status made of a base value and a list of boolean modifiers and folds them into
 * one result. GetValue starts from BaseValue and combines each modifier in insertion order, using
 * AND or OR as set through SetBaseValue.
 */
using System.Collections.Generic;

namespace ArenaMode
{
    public class CharacterStatus : ICharacterStatus
    {
        private readonly List<bool> modifiers = new List<bool>();

        public bool BaseValue { get; private set; }
        public CharacterStatusLogic Logic { get; private set; }
        public IEnumerable<bool> Modifiers => modifiers;

        public bool GetValue()
        {
            var value = BaseValue;
            foreach (var modifier in modifiers)
            {
                // With And, one false modifier makes the result false; with Or, one true modifier
                // makes it true. With no modifiers the result is BaseValue.
                value = Logic == CharacterStatusLogic.And ? value && modifier : value || modifier;
            }

            return value;
        }

        public void AddModifier(bool value)
        {
            modifiers.Add(value);
        }

        public void RemoveModifier(bool value)
        {
            // Removes one matching entry, so a value added twice must be removed twice.
            modifiers.Remove(value);
        }

        public void SetBaseValue(bool value, CharacterStatusLogic logic)
        {
            BaseValue = value;
            Logic = logic;
        }

        public void SetModifiers(IEnumerable<bool> modifiers)
        {
            this.modifiers.Clear();
            if (modifiers != null)
            {
                this.modifiers.AddRange(modifiers);
            }
        }
    }
}
