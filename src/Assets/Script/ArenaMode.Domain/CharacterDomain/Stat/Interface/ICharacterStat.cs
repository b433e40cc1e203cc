/*
 * Contract for one stat made from a base value, a flat bonus and a percent bonus, bounded by
 * Minimum and Maximum and combined by GetTotal. Adding and removing a modifier both take the same
 * three numbers.
 */
namespace ArenaMode
{
    public interface ICharacterStat
    {
        StatCalculatingType CalculatingType { get; }
        float BaseValue { get; }
        float FlatBonus { get; }
        float PercentBonus { get; }
        float Minimum { get; }
        float Maximum { get; }
        float GetTotal();
        void AddModifier(float baseValue, float flatBonus, float percentBonus);
        void RemoveModifier(float baseValue, float flatBonus, float percentBonus);
    }
}
