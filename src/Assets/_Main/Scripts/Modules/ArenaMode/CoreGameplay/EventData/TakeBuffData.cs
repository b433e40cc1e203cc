/*
 * Event payload that names a source entity, a target and a buff id, plus an untyped extra value
 * that defaults to null.
 */
namespace ArenaMode.CoreGameplay
{
    public class TakeBuffData
    {
        public IArenaEntity from;
        public IArenaEntity target;
        public string buffId;
        public object additionalTakeBuffData;

        public TakeBuffData(IArenaEntity from, IArenaEntity target, string buffId, object additionalTakeBuffData = null)
        {
            this.from = from;
            this.target = target;
            this.buffId = buffId;
            this.additionalTakeBuffData = additionalTakeBuffData;
        }
    }
}
