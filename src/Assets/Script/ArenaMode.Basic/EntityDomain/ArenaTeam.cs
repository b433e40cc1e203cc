/*
 * Team values, with Neutral as 0 and Free as 1.
 */
namespace ArenaMode
{
    public enum ArenaTeam
    {
        Neutral = 0,
        Free = 1,
    }
}
