/*
 * Plain data holder for a buff: its ID, source and target entities, initial duration, stack count,
 * and end and activation flags.
 */
namespace ArenaMode.CoreGameplay
{
    public class DefaultBuffSyncData
    {
        public string buffID;
        public ArenaEntity source;
        public ArenaEntity target;
        public int initDuration;
        public int stackCount;
        public bool isEnd;
        public bool isActivated;
    }
}
