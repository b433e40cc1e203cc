/*
 * Result struct plus a calculator that turns raw damage into a final amount with miss and crit
 * flags, with evade logic optional.
 */
namespace ArenaMode
{
    public struct OutputDamageData
    {
        public float damage;
        public bool isMissed;
        public bool isCriticalHit;
    }
    public interface IDamageCalculator
    {
        OutputDamageData CalculateDamage(float damage, IArenaAttackableEntity target, bool useEvadeLogic);
    }
}
