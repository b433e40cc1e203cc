/*
 * Attack range category, with Melee as 0 and Range as 1.
 */
namespace ArenaMode
{
    public enum AttackType
    {
        Melee = 0,
        Range = 1,
    }
}
