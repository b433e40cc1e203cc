/*
 * Bit flags for spell targets, so Ally | Enemy combines to 6.
 */
namespace ArenaMode.CoreGameplay
{
    [System.Flags]
    public enum ArenaTargetFilter
    {
        None = 0,
        Self = 1,
        Ally = 2,
        Enemy = 4,
    }
}
