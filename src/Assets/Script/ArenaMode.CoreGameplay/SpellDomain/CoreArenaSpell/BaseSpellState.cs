/*
 * Spell states in the 200s, Idle 201 to Cooldown 204, with Neutral at 0; IArenaSpell stores state
 * as a plain int.
 */
namespace ArenaMode.CoreGameplay
{
    public enum BaseSpellState
    {
        Neutral = 0,
        Idle = 201,
        Casting = 202,
        Channeling = 203,
        Cooldown = 204,
    }
}
