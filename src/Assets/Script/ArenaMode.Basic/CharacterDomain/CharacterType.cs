/*
 * Whether a character is a hero (0) or a monster (1).
 */
namespace ArenaMode
{
    public enum CharacterType
    {
        Hero = 0,
        Monster = 1,
    }
}
