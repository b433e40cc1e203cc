/*
 * One extra state for range attacks, Reload, given the explicit value 201.
 */
namespace ArenaMode.CoreGameplay
{
    public enum RangeAttackSpellState
    {
        Reload = 201,
    }
}
