/*
 * Buck's first active spell buffs its own caster. At the cast-trigger moment it raises the buff
 * from `buckSkill1Data` before running the base cast handling. When running on the server it also
 * sends observers the server's current Unix time in milliseconds. Each client then subtracts the
 * elapsed time from the buff's duration and raises `onSelfBuffDurationUpdate`.
 */
using System;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BuckSkill1 : HeroActiveSpell
    {
        protected BuckSkill1Data buckSkill1Data;

        /// <summary>
        /// Arguments are the remaining seconds and the total buff duration in seconds.
        /// </summary>
        public event Action<float, float> onSelfBuffDurationUpdate;

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            // The typed copy is set both on load and after a sync. The `as` cast leaves it null
            // when the data is a different type.
            buckSkill1Data = spellData as BuckSkill1Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            buckSkill1Data = spellData as BuckSkill1Data;
        }

        protected override void TriggerCast()
        {
            ApplySelfEffect();
            base.TriggerCast();
        }

        private void ApplySelfEffect()
        {
            // The buff's source and target are both the caster.
            RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, SpellOwner, buckSkill1Data.buffEffectId));
            if (IsServer)
            {
                ClientRpcRaiseApplySelfBuff((long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds);
            }
        }

        [ObserversRpc]
        private void ClientRpcRaiseApplySelfBuff(long serverTime)
        {
            var buffData = AContentProvider.Instance.GetBuffData(buckSkill1Data.buffEffectId);
            if (buffData == null) return;
            var duration = buffData.Duration;
            // This relies on client and server clocks agreeing. For example, a 5000 ms buff
            // observed 200 ms after the server sent it reports 4.8 s remaining out of 5 s.
            var elapsedMs = (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds - serverTime;
            onSelfBuffDurationUpdate?.Invoke((duration - elapsedMs) / 1000f, duration / 1000f);
        }
    }
}
