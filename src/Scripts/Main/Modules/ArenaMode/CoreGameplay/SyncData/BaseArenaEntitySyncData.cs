/*
 * Carries an entity's id, tag, activation flag and name to clients.
 */
namespace ArenaMode.CoreGameplay
{
    public class BaseArenaEntitySyncData
    {
        public int id;
        public EntityTag tag;
        public bool isActivated;
        public string name;
    }
}
