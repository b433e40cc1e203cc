/*
 * Calculator that turns a raw heal amount into a final float for a target.
 */
namespace ArenaMode
{
    public interface IHealCalculator
    {
        float CalculateHeal(float heal, IArenaAttackableEntity attackableEntity);
    }
}
