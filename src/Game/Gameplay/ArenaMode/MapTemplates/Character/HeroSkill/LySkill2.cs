/*
 * Self-shield spell. The cast adds virtual HP equal to a percent of the owner's max HP and shows a
 * shield effect. Finishing the channel takes back whatever remains of that shield and hides the
 * effect. The server also tells observers the buff duration so listeners can show it.
 */
using System;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LySkill2 : HeroActiveSpell
    {
        protected LySkill2Data lySkill2Data;

        public event Action<float, float> onSelfBuffDurationUpdate;

        private float givenVirtualHp;
        private IArenaVfxHandler shieldVfx;

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            lySkill2Data = spellData as LySkill2Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            lySkill2Data = spellData as LySkill2Data;
        }

        protected override void TriggerCast()
        {
            base.TriggerCast();
            GiveShield();
            // Once the shield is given, the owner's casting slot is released if it still points at
            // this spell.
            if (SpellOwner.CastingSpell == (IArenaSpell)this)
            {
                SpellOwner.SetCastingSpell(null);
            }

            if (IsServer)
            {
                ClientRpcRaiseSelfBuffDuration(channelDuration);
            }
        }

        private void GiveShield()
        {
            // Example: max HP 2000 at virtualHpPercent 15 gives 300 virtual HP, added on top of
            // any existing amount.
            givenVirtualHp = SpellOwner.GetMaxHp() * (lySkill2Data.virtualHpPercent / 100f);
            SpellOwner.Attributes.SetCurrentVirtualHp(SpellOwner.Attributes.CurrentVirtualHP + givenVirtualHp);
            RaiseShowVfx(new ShowVfxData(lySkill2Data.vfxShieldId, SpellOwner.Transform.Position, SpellOwner.Transform.Rotation,
                spellOwner, handler => shieldVfx = handler));
        }

        private void TakeShieldBack()
        {
            var current = SpellOwner.Attributes.CurrentVirtualHP;
            // Removes at most what is left, so shield already absorbed is not taken twice.
            // Example: with 300 given and 120 left, the result is 0; with 300 given and 500 in
            // total, the result is 200.
            SpellOwner.Attributes.SetCurrentVirtualHp(current - Mathf.Min(givenVirtualHp, current));
            givenVirtualHp = 0;
            shieldVfx?.Hide();
            shieldVfx = null;
        }

        [ObserversRpc]
        private void ClientRpcRaiseSelfBuffDuration(int duration)
        {
            // The duration arrives in milliseconds and is passed in seconds as both values.
            onSelfBuffDurationUpdate?.Invoke(duration / 1000f, duration / 1000f);
        }

        protected override void FinishChannel()
        {
            TakeShieldBack();
            base.FinishChannel();
        }
    }
}
