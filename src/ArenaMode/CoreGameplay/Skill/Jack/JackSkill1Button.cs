/*
 * Skill button for a Jack skill that can be locked and can be recast. A lock cover appears only
 * while the skill is locked and Idle. The cover is refreshed both on lock-status events and on
 * every spell-state change. Pressing is allowed when the skill is Idle or when the skill reports
 * it can be recast.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class JackSkill1Button : SpellUIButton
    {
        private BaseJackSkill jackSkill1;
        [SerializeField] private GameObject lockCover;

        public override void SetData(int index, IArenaSpell spell)
        {
            base.SetData(index, spell);
            // Drops the lock handler on the previously bound skill before subscribing to the new
            // one.
            if (jackSkill1 != null)
            {
                jackSkill1.onLockStatusChanged -= OnStatusLockChanged;
            }
            base.SetData(index, spell);
            // Spells that are not a BaseJackSkill leave the field null, so no lock events are
            // received.
            jackSkill1 = spell as BaseJackSkill;
            if (jackSkill1 != null)
            {
                jackSkill1.onLockStatusChanged += OnStatusLockChanged;
            }
        }

        protected override void OnSpellStateChange(int spellState)
        {
            if (jackSkill1 != null)
            {
                // Lock-cover visibility depends on state as well as lock, so it is recomputed on
                // each state change.
                OnStatusLockChanged(jackSkill1.IsLocked);
            }
            base.OnSpellStateChange(spellState);
        }

        protected override bool CanPressDown()
        {
            // Extends the Idle-only check so a recast is possible while the skill is not Idle.
            // This dereferences jackSkill1, so a bound spell that is not a BaseJackSkill would
            // throw here.
            return base.CanPressDown() || jackSkill1.AbleToRecast();
        }

        private void OnStatusLockChanged(bool isLocked)
        {
            // Cover is shown only when both locked and Idle. A locked skill that is Casting or
            // Cooling down shows no cover.
            lockCover.SetActive(isLocked && jackSkill1.CurrentState == (int) BaseSpellState.Idle);
        }
    }

}
