/*
 * Copies two BaseSpellState values, so integer casts between the two enums match.
 */
namespace ArenaMode.CoreGameplay
{
    public enum SpellState
    {
        Channeling = (int)BaseSpellState.Channeling,
        Cooldown = (int)BaseSpellState.Cooldown,
    }
}
