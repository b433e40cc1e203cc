/*
 * Fox-specific names reuse `BaseSpellState` integer values, so they compare directly against base
 * state codes.
 */
namespace ArenaMode.CoreGameplay
{
    public enum FoxSkillState
    {
        ThirdIdle = (int)BaseSpellState.Channeling,
        FourthIdle = (int)BaseSpellState.Cooldown,
    }
}
