/*
 * Event payload for a heal: the source entity, the target entity and the heal amount.
 */
namespace ArenaMode.CoreGameplay
{
    public class TakeHealData
    {
        public IArenaEntity from;
        public IArenaEntity target;
        public float healAmount;

        public TakeHealData(IArenaEntity from, IArenaEntity target, float healAmount)
        {
            this.from = from;
            this.target = target;
            this.healAmount = healAmount;
        }
    }
}
