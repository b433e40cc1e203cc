/*
 * Joystick variant for a lockable Jack skill. It shows lockCover only while the skill is locked
 * and Idle, and refreshes it on lock events and on every spell-state change. Unlike the Jack
 * button, it keeps the joystick's default press rules.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class JackSkill2Joystick : SpellUIJoystick
    {
        private BaseJackSkill jackSkill2;
        [SerializeField] private GameObject lockCover;

        public override void SetData(int index, IArenaSpell spell)
        {
            // Unsubscribes from the old skill so a rebind does not leave stale lock handlers.
            if (jackSkill2 != null)
            {
                jackSkill2.onLockStatusChanged -= OnStatusLockChanged;
            }
            base.SetData(index, spell);
            jackSkill2 = spell as BaseJackSkill;
            if (jackSkill2 != null)
            {
                jackSkill2.onLockStatusChanged += OnStatusLockChanged;
            }
        }

        protected override void OnSpellStateChange(int spellState)
        {
            if (jackSkill2 != null)
            {
                // Re-evaluates the cover because it depends on the new state as well as the lock
                // flag.
                OnStatusLockChanged(jackSkill2.IsLocked);
            }
            base.OnSpellStateChange(spellState);
        }

        private void OnStatusLockChanged(bool isLocked)
        {
            // Locked but not Idle, for example during Cooldown, hides the cover.
            lockCover.SetActive(isLocked && jackSkill2.CurrentState == (int) BaseSpellState.Idle);
        }
    }
}
