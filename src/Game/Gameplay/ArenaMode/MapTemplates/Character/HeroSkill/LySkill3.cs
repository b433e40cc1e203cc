/*
 * Runs a channeled self-buff. The cast adds bonus attack speed and percent move speed to the
 * owner, and the channel is extended when the owner kills an enemy hero, up to a cap. TriggerCast
 * adds the modifier array, the death listener (registered only while the skill is active) extends
 * the time, and FinishChannel removes the same array. The server sends remaining and total time in
 * milliseconds to observers, who receive them as seconds.
 */
using System;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LySkill3 : HeroActiveSpell
    {
        protected LySkill3Data lySkill3Data;

        public event Action<float, float> onSelfBuffDurationUpdate;

        public bool IsAffecting { get; private set; }

        private LyHero lyHero;
        private CharacterStatModifier[] statModifiers;
        private int addedBonusDuration;

        /// <summary>
        /// The death listener follows activation, so an inactive skill never grants kill bonuses.
        /// </summary>
        public override void SetActive(bool value)
        {
            base.SetActive(value);
            if (value)
            {
                ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
            }
            else
            {
                ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
            }
        }

        protected override void DoSetSpellOwner(IArenaCharacter character)
        {
            base.DoSetSpellOwner(character);
            lyHero = character as LyHero;
        }

        /// <summary>
        /// Keeps the hero's reference to the skill data in step with IsAffecting, and sets it to
        /// null when the buff ends.
        /// </summary>
        private void SetAffecting(bool value)
        {
            IsAffecting = value;
            if (lyHero != null)
            {
                lyHero.SetAffectingSkill3(value ? lySkill3Data : null);
            }
        }

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            lySkill3Data = spellData as LySkill3Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            lySkill3Data = spellData as LySkill3Data;
        }

        protected override void TriggerCast()
        {
            base.TriggerCast();
            // The array is kept so that FinishChannel removes exactly these instances.
            statModifiers = new[]
            {
                new CharacterStatModifier(CharacterStatType.AttackSpeed, 0, lySkill3Data.bonusAttackSpeed, 0),
                new CharacterStatModifier(CharacterStatType.MoveSpeed, 0, 0, lySkill3Data.bonusMoveSpeedPercent),
            };
            SpellOwner.AddStatModifiers(statModifiers);
            addedBonusDuration = 0;
            currentChannelTime = 0;
            SetAffecting(true);
            // Releasing the owner's casting slot lets the hero act while the buff keeps
            // channeling.
            if (SpellOwner.CastingSpell == (IArenaSpell)this)
            {
                SpellOwner.SetCastingSpell(null);
            }

            RaiseDurationUpdate();
        }

        private void OnCharacterDie(object obj)
        {
            var data = (CharacterDieData)obj;
            // Only kills of another hero, made by the owner while the buff is on, count.
            if (!IsAffecting || data.suspect != SpellOwner || data.victim == SpellOwner || !(data.victim is IArenaHero))
            {
                return;
            }

            // The bonus is clamped to what is left under the cap. For example, a kill bonus of
            // 2000, a cap of 5000 and 4000 already added gives 1000, and any further kill gives 0
            // and returns.
            var bonus = Mathf.Min(lySkill3Data.killBonusDuration, lySkill3Data.maxBonusDuration - addedBonusDuration);
            if (bonus <= 0)
            {
                return;
            }

            addedBonusDuration += bonus;
            channelDuration += bonus;
            RaiseDurationUpdate();
        }

        private void RaiseDurationUpdate()
        {
            if (IsServer)
            {
                ClientRpcRaiseSelfBuffDuration(channelDuration - currentChannelTime, channelDuration);
            }
        }

        [ObserversRpc]
        private void ClientRpcRaiseSelfBuffDuration(int remain, int total)
        {
            // Millisecond ints become seconds, so 3500 of 8000 is reported as 3.5 and 8.
            onSelfBuffDurationUpdate?.Invoke(remain / 1000f, total / 1000f);
        }

        protected override void FinishChannel()
        {
            // This guard removes the modifiers at most once, and only after a cast has added them.
            if (IsAffecting)
            {
                SetAffecting(false);
                SpellOwner.RemoveStatModifiers(statModifiers);
            }

            base.FinishChannel();
        }
    }
}
