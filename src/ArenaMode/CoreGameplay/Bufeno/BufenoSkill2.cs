/*
 * Self-shield plus knockback burst cast around its owner. When the cast frame fires, TriggerCast
 * gives the owner the shield buff, pushes every valid target inside the radius away with a
 * knockback buff, then lets the base class continue. On the server the current UTC time is also
 * sent to observers, who turn it into the remaining shield time for listeners of
 * onSelfBuffDurationUpdate. Spell data is cached as the typed subclass both on local load and
 * after a network sync.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BufenoSkill2 : BaseArenaActiveSpell
    {
        protected BufenoSkill2Data bufenoSkill2Data;

        /// <summary>
        /// Carries the remaining and the total shield duration in seconds, in that order.
        /// </summary>
        public event Action<float, float> onSelfBuffDurationUpdate;

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            bufenoSkill2Data = spellData as BufenoSkill2Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            // Re-read after the base sync so the typed field follows the newly applied data.
            bufenoSkill2Data = spellData as BufenoSkill2Data;
        }

        protected override void TriggerCast()
        {
            ApplySelfEffect();
            ApplyAoe(SpellOwner.Transform.Position);
            base.TriggerCast();
        }

        private void ApplySelfEffect()
        {
            RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, SpellOwner, bufenoSkill2Data.shieldBuffId, null));
            if (IsServer)
            {
                ClientRpcRaiseApplySelfBuff((long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds);
            }
        }

        [ObserversRpc]
        private void ClientRpcRaiseApplySelfBuff(long serverTime)
        {
            var buffData = AContentProvider.Instance.GetBuffData(bufenoSkill2Data.shieldBuffId);
            if (buffData == null) return;
            var duration = buffData.Duration;
            // Elapsed time compares this client's UTC clock with the server stamp, so the result
            // holds only while both clocks agree; e.g. duration 5000 and 200 ms elapsed raise
            // (4.8, 5.0).
            var elapsedMs = (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds - serverTime;
            onSelfBuffDurationUpdate?.Invoke((duration - elapsedMs) / 1000f, duration / 1000f);
        }

        private void ApplyAoe(Vector3 position)
        {
            // Radius is stored in thousandths, so an aoeRadius of 2500 checks a sphere of radius
            // 2.5.
            var overlappingEntities = OverlapsSphere(position, bufenoSkill2Data.aoeRadius / 1000f);
            if (overlappingEntities == null) return;

            var hitEntities = overlappingEntities.Where(entity => ValidateTarget(entity)).ToList();

            foreach (var entity in hitEntities)
            {
                // Knockback direction points from the owner out to each target.
                RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, entity, bufenoSkill2Data.knockBackBuffId, Vector3.Normalize(entity.Transform.Position - SpellOwner.Transform.Position)));
            }
        }

        public override void Interrupt()
        {
            switch (CurrentState)
            {
                case (int)BaseSpellState.Idle or (int)BaseSpellState.Cooldown:
                    return;
                case (int)BaseSpellState.Casting:
                    // After the cast frame the shield and knockback are already applied, so only a
                    // cast that has not reached it is ended; a channel is left running.
                    if (!castFrameTriggered)
                    {
                        FinishCast();
                    }

                    break;
                case (int)BaseSpellState.Channeling:
                    break;
            }
        }
    }
}
