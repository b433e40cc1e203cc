/*
 * Event payload that names a suspect entity and a victim entity for a character death.
 */
namespace ArenaMode.CoreGameplay
{
    public class CharacterDieData
    {
        public IArenaEntity suspect;
        public IArenaEntity victim;

        public CharacterDieData(IArenaEntity suspect, IArenaEntity victim)
        {
            this.suspect = suspect;
            this.victim = victim;
        }
    }
}
