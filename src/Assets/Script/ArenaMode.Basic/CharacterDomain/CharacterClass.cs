/*
 * Character role, numbered 0 to 4 from Fighter to Marksman.
 */
namespace ArenaMode
{
    public enum CharacterClass
    {
        Fighter = 0,
        Tank = 1,
        Assassin = 2,
        Mage = 3,
        Marksman = 4,
    }
}
