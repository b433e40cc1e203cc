/*
 * Serializable value record that pairs a character stat type with a base value, a flat bonus and a
 * percent bonus; it only holds the numbers and computes nothing.
 */
namespace ArenaMode
{
    [System.Serializable]
    public struct CharacterStatModifier
    {
        public CharacterStatType statType;
        public float baseValue;
        public float flatBonus;
        public float percentBonus;

        public CharacterStatModifier(CharacterStatType statType, float baseValue, float flatBonus, float percentBonus)
        {
            this.statType = statType;
            this.baseValue = baseValue;
            this.flatBonus = flatBonus;
            this.percentBonus = percentBonus;
        }
    }
}
