/*
 * Sync payload that adds a projectile data id and a source entity to the base entity sync fields.
 */
namespace ArenaMode.CoreGameplay
{
    public class ProjectileSyncData : BaseArenaEntitySyncData
    {
        public string projectileDataId;
        public ArenaEntity source;
    }
}
