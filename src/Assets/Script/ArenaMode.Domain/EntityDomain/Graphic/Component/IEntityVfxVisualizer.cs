/*
 * Contract for status visuals on an entity: switches for stun, burn and freeze effects, an
 * airborne knock with int duration and height, and a hit trigger.
 */
using Cysharp.Threading.Tasks;
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface IEntityVfxVisualizer
    {
        void ActiveStunVfx(bool active);
        void VisualKnockInAirborne(int duration, int height);
        void ActiveBurnVfx(bool active);
        void ActiveFreezeVfx(bool active);
        void TriggerHitVfx();
    }
}
