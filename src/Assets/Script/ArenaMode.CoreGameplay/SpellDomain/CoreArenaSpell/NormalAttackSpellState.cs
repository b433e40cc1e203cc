/*
 * Normal attack spell states in the 100s, Idle 101 to Cooldown 104, with Neutral at 0.
 */
namespace ArenaMode.CoreGameplay
{
    public enum NormalAttackSpellState
    {
        Neutral = 0,
        Idle = 101,
        Casting = 102,
        Channeling = 103,
        Cooldown = 104,
    }
}
