/*
 * A single stat whose base, flat and percent parts are combined according to CalculatingType and
 * clamped to Minimum..Maximum; modifiers are applied additively.
 */
using UnityEngine;

namespace ArenaMode
{
    public class CharacterStat : ICharacterStat
    {
        public StatCalculatingType CalculatingType { get; set; }
        public float BaseValue { get; set; }
        public float FlatBonus { get; set; }
        public float PercentBonus { get; set; }
        public float Minimum { get; set; }
        public float Maximum { get; set; }

        /// <summary>
        /// Minimum and Maximum start at 0 here, so GetTotal returns 0 until bounds are set.
        /// </summary>
        public CharacterStat()
        {
        }

        public CharacterStat(StatCalculatingType calculatingType, float baseValue, float minimum, float maximum)
        {
            CalculatingType = calculatingType;
            BaseValue = baseValue;
            Minimum = minimum;
            Maximum = maximum;
        }

        public float GetTotal()
        {
            float total;
            switch (CalculatingType)
            {
                case StatCalculatingType.Normal:
                    // Example with base 100, flat 20 and percent 50: Normal gives 180, TimeReduce
                    // gives 60, and Rate gives 100 + 20 + 0.5 = 120.5.
                    total = (BaseValue + FlatBonus) * (1 + PercentBonus / 100f);
                    break;
                case StatCalculatingType.TimeReduce:
                    total = (BaseValue + FlatBonus) * (1 - PercentBonus / 100f);
                    break;
                case StatCalculatingType.Rate:
                    total = BaseValue + FlatBonus + PercentBonus / 100f;
                    break;
                // Any other type ignores PercentBonus.
                default:
                    total = BaseValue + FlatBonus;
                    break;
            }

            // The bounds are ordered first, so swapped Minimum and Maximum still clamp correctly.
            return Mathf.Clamp(total, Mathf.Min(Minimum, Maximum), Mathf.Max(Minimum, Maximum));
        }

        public void AddModifier(float baseValue, float flatBonus, float percentBonus)
        {
            BaseValue += baseValue;
            FlatBonus += flatBonus;
            PercentBonus += percentBonus;
        }

        public void RemoveModifier(float baseValue, float flatBonus, float percentBonus)
        {
            // Passing the same arguments as AddModifier undoes it.
            BaseValue -= baseValue;
            FlatBonus -= flatBonus;
            PercentBonus -= percentBonus;
        }
    }
}
