/*
 * Payload the server sends a client: spell ID and owning character.
 */
namespace ArenaMode.CoreGameplay
{
    public class BaseArenaSpellSyncData
    {
        public string spellId;
        public ArenaCharacter spellOwner;
    }
}
