/*
 * Abstract networked visual-effect hooks that subclasses implement: burn, freeze and stun toggles,
 * a hit effect, and an airborne knock visual.
 */
using FishNet.Object;

namespace ArenaMode
{
    public abstract class AEntityVfxVisualizer : NetworkBehaviour, IEntityVfxVisualizer
    {
        public abstract void ActiveBurnVfx(bool active);

        public abstract void ActiveFreezeVfx(bool active);

        public abstract void ActiveStunVfx(bool active);

        public abstract void TriggerHitVfx();

        public abstract void VisualKnockInAirborne(int duration, int height);
    }
}
