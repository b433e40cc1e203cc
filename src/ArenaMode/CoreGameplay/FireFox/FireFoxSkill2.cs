/*
 * Self-buff plus blast around its owner. ChangeToCasting rearms a flag so the area effect and
 * sound play once, when the cast time reaches playAoeFrame. At the cast frame TriggerCast runs the
 * base step, locks movement and rotation, buffs the owner, then damages and knocks back valid
 * targets in the radius; FinishCast removes the locks. On the server the buff start time goes out
 * to observers, who report the remaining duration through onSelfBuffDurationUpdate.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Serializing;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class FireFoxSkill2 : BaseArenaActiveSpell
    {
        protected FoxSkill2Data foxSkill2Data;
        /// <summary>
        /// Carries the remaining and the total buff duration in seconds.
        /// </summary>
        public event Action<float, float> onSelfBuffDurationUpdate;
        /// <summary>
        /// Limits the effect display to once per cast; it is reset in ChangeToCasting.
        /// </summary>
        private bool triggerShowAoe;

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            foxSkill2Data = spellData as FoxSkill2Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            // Re-read after the base sync so the typed field follows the new data.
            foxSkill2Data = spellData as FoxSkill2Data;
        }

        protected override void ChangeToCasting()
        {
            triggerShowAoe = false;
            base.ChangeToCasting();
        }

        protected override void CastingUpdate(float delta)
        {
            // Checked before base.CastingUpdate, so the comparison uses the cast time from before
            // this frame's advance.
            if (!triggerShowAoe && currentCastTime >= foxSkill2Data.playAoeFrame)
            {
                triggerShowAoe = true;
                ShowAoeVfx();
                PlayAoeSfx();
            }

            base.CastingUpdate(delta);
        }

        private void PlayAoeSfx()
        {
            // not synced
            RaisePlaySfx(new PlaySfxData(
                foxSkill2Data.channelSfxId,
                SpellOwner.Transform.Position));
        }

        protected override void TriggerCast()
        {
            base.TriggerCast();
            // Locks are added after the base step and removed in FinishCast; every add needs that
            // matching removal.
            SpellOwner.AddStatusModifier(Const.LOCK_MOVEMENT_STATUS);
            SpellOwner.AddStatusModifier(Const.LOCK_ROTATION_STATUS);
            ApplyEffectSelf();
            ApplyAoe();
        }

        protected virtual void ShowAoeVfx()
        {
            // not synced
            RaiseShowVfx(new ShowVfxData(
                foxSkill2Data.aoeVfxId,
                SpellOwner.Transform.Position, SpellOwner.Transform.Rotation,
                attachTarget: null, createdVfxHandler: null));
        }

        protected override void FinishCast()
        {
            base.FinishCast();
            SpellOwner.RemoveStatusModifier(Const.LOCK_MOVEMENT_STATUS);
            SpellOwner.RemoveStatusModifier(Const.LOCK_ROTATION_STATUS);
        }

        public override void Interrupt()
        {
            switch (CurrentState)
            {
                case (int)BaseSpellState.Idle or (int)BaseSpellState.Cooldown:
                    return;
                case (int)BaseSpellState.Casting:
                    if (!castFrameTriggered)
                    {
                        // Only a cast that has not reached its cast frame is ended here.
                        FinishCast();
                    }

                    break;
            }

            base.Interrupt();
        }

        protected virtual void ApplyEffectSelf()
        {
            RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, SpellOwner, foxSkill2Data.bonusBuffId, null));
            if (IsServer)
            {
                // Inform the client of the time remaining because it is intentionally delayed or took too long to load
                ClientRpcRaiseApplySelfBuff((long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds);
            }
        }

        [ObserversRpc]
        private void ClientRpcRaiseApplySelfBuff(long serverTime)
        {
            var buffData = AContentProvider.Instance.GetBuffData(foxSkill2Data.bonusBuffId);
            if (buffData == null) return;
            var duration = buffData.Duration;
            // Elapsed time compares this client's UTC clock with the server stamp, so the result
            // holds only while both clocks agree; e.g. duration 4000 and 150 ms elapsed give
            // (3.85, 4.0).
            var elapsedMs = (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds - serverTime;
            onSelfBuffDurationUpdate?.Invoke((duration - elapsedMs) / 1000f, duration / 1000f);
        }

        protected virtual void ApplyAoe()
        {
            // Radius is stored in thousandths: 3000 gives a radius of 3.
            var overlappingEntities = OverlapsSphere(SpellOwner.Transform.Position, foxSkill2Data.aoeRadius / 1000f);
            if (overlappingEntities == null) return;

            var hitEntities = overlappingEntities.Where(entity => ValidateTarget(entity)).ToList();
            // Computed once for all targets; e.g. flat 80, ATK 100 and scale 120 give 80 + 120 =
            // 200.
            var totalDamage = SpellData.FlatDamage + SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) * (SpellData.DamageScale / 100f);

            foreach (var entity in hitEntities)
            {
                ApplyDamage(totalDamage, entity);
                // Direction runs from owner to target; a target at the owner's exact position gets
                // a zero vector from Vector3.Normalize.
                RaiseTakeBuffEvent(new TakeBuffData(spellOwner, entity, foxSkill2Data.knockbackBuffId, Vector3.Normalize(entity.Transform.Position - SpellOwner.Transform.Position)));
            }
        }
    }
}
