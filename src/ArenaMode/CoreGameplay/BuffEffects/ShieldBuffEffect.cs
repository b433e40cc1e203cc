/*
 * Grants virtual HP as a shield on add, stack and reset, and takes back what it granted on end.
 * The amount is a flat value plus a percentage of max HP. givenShield records this instance's
 * grant, so a new grant replaces the old one instead of piling up.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [Serializable]
    public class ShieldBuffEffect : ArenaBuffEffect
    {
        [SerializeField] private float flatShield;
        [SerializeField] private float maxHpPercentShield;
        [SerializeField] private bool endWhenBroken = true;

        private float givenShield;

        protected override void OnAdd(IArenaBuff buff)
        {
            GiveShield(buff);
        }

        protected override void OnStack(IArenaBuff buff)
        {
            GiveShield(buff);
        }

        protected override void OnReset(IArenaBuff buff)
        {
            GiveShield(buff);
        }

        protected override void OnRefresh(IArenaBuff buff)
        {
            // Once virtual HP is used up, the buff ends itself. givenShield is zeroed first, so
            // the end hook has nothing to take back.
            if (endWhenBroken && givenShield > 0 && buff.Target is IArenaCharacter character && character.Attributes.CurrentVirtualHP <= 0)
            {
                givenShield = 0;
                buff.End();
            }
        }

        protected override void OnEnd(IArenaBuff buff)
        {
            TakeShieldBack(buff);
        }

        private void GiveShield(IArenaBuff buff)
        {
            if (!(buff.Target is IArenaCharacter character))
            {
                return;
            }

            // Removes the previous grant before adding, so re-applying resets the shield to full.
            TakeShieldBack(buff);
            // E.g. flat 50 with max HP 1000 and 10 percent gives 150.
            givenShield = flatShield + character.GetMaxHp() * (maxHpPercentShield / 100f);
            character.Attributes.SetCurrentVirtualHp(character.Attributes.CurrentVirtualHP + givenShield);
        }

        private void TakeShieldBack(IArenaBuff buff)
        {
            if (givenShield <= 0 || !(buff.Target is IArenaCharacter character))
            {
                return;
            }

            var current = character.Attributes.CurrentVirtualHP;
            // Removes no more than the current virtual HP, so the value stays at zero or above.
            // E.g. a grant of 150 with 40 left removes 40.
            character.Attributes.SetCurrentVirtualHp(current - Mathf.Min(givenShield, current));
            givenShield = 0;
        }
    }
}
