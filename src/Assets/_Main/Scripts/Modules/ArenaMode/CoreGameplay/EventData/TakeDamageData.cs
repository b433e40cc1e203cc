/*
 * Event payload for a hit: source, target, damage amount, and crit and miss flags that are false
 * unless passed. The constructor's isMiss argument sets the isMissed field.
 */
namespace ArenaMode.CoreGameplay
{
    public class TakeDamageData
    {
        public IArenaEntity from;
        public IArenaEntity target;
        public float damage;
        public bool isCrit;
        public bool isMissed;

        public TakeDamageData(IArenaEntity from, IArenaEntity target, float damage, bool isCrit = false, bool isMiss = false)
        {
            this.from = from;
            this.target = target;
            this.damage = damage;
            this.isCrit = isCrit;
            this.isMissed = isMiss;
        }
    }
}
