/*
 * Shows a character's status and hit effects on every observer. The public calls run only on the
 * server and send observers RPCs, whose handlers switch effect objects or start timers that Update
 * advances locally. The hit effect turns off after hitVfxTime seconds, and a knock-up lifts the
 * graphic holder along a parabola for the given duration.
 */
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CharacterVfxVisualizer : AEntityVfxVisualizer
    {
        [SerializeField] private GameObject stunVfx;
        [SerializeField] private GameObject burnVfx;
        [SerializeField] private GameObject freezeVfx;
        [SerializeField] private GameObject hitVfx;
        [SerializeField] private float hitVfxTime = 0.3f;

        private float hitVfxRemain;
        private float airborneTime;
        private float airborneDuration;
        private float airborneHeight;

        public override void ActiveStunVfx(bool active)
        {
            if (IsServer)
                ObserversRpcActiveVfx(0, active);
        }

        public override void ActiveBurnVfx(bool active)
        {
            if (IsServer)
                ObserversRpcActiveVfx(1, active);
        }

        public override void ActiveFreezeVfx(bool active)
        {
            if (IsServer)
                ObserversRpcActiveVfx(2, active);
        }

        [ObserversRpc]
        private void ObserversRpcActiveVfx(int vfxIndex, bool active)
        {
            // 0 is stun, 1 is burn, and any other index is freeze.
            var vfx = vfxIndex == 0 ? stunVfx : vfxIndex == 1 ? burnVfx : freezeVfx;
            if (vfx != null)
                vfx.SetActive(active);
        }

        public override void TriggerHitVfx()
        {
            if (IsServer)
                ObserversRpcTriggerHitVfx();
        }

        [ObserversRpc]
        private void ObserversRpcTriggerHitVfx()
        {
            if (hitVfx == null)
                return;
            // Turning it off and back on makes it start again even if an earlier hit is still
            // showing, and the timer restarts.
            hitVfx.SetActive(false);
            hitVfx.SetActive(true);
            hitVfxRemain = hitVfxTime;
        }

        public override void VisualKnockInAirborne(int duration, int height)
        {
            if (IsServer)
                ObserversRpcKnockInAirborne(duration, height);
        }

        [ObserversRpc]
        private void ObserversRpcKnockInAirborne(int duration, int height)
        {
            // Duration and height arrive in thousandths: 500 and 1500 become 0.5 seconds and 1.5
            // units. A new knock restarts the arc from height 0.
            airborneDuration = duration / 1000f;
            airborneHeight = height / 1000f;
            airborneTime = 0;
        }

        private void Update()
        {
            if (hitVfxRemain > 0)
            {
                hitVfxRemain -= Time.deltaTime;
                if (hitVfxRemain <= 0 && hitVfx != null)
                    hitVfx.SetActive(false);
            }

            // A duration of zero or less means no arc is running.
            if (airborneDuration <= 0 || !TryGetComponent<IEntityGraphic>(out var graphic) || graphic.GraphicHolder == null)
                return;

            airborneTime = Mathf.Min(airborneTime + Time.deltaTime, airborneDuration);
            var t = airborneTime / airborneDuration;
            var holderPosition = graphic.GraphicHolder.localPosition;
            // 4h·t·(1−t) is 0 at both ends and peaks at h halfway; with h = 1.5, t = 0.25 gives
            // 1.125.
            holderPosition.y = 4 * airborneHeight * t * (1 - t);
            graphic.GraphicHolder.localPosition = holderPosition;
            // At this point t is 1 and the holder is back at height 0, so clearing the duration
            // ends the arc.
            if (airborneTime >= airborneDuration)
                airborneDuration = 0;
        }
    }
}
