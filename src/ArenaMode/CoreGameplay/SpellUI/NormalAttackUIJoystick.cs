/*
 * Joystick for the normal attack that is always usable. It can always be pressed and dragged. Its
 * state overrides are empty, so it shows no casting or cooldown covers. While dragging, it shows
 * the indicator for a non-zero direction and hides it inside the dead zone. It reports the zero
 * direction only once for each stretch of dead-zone input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ArenaMode.CoreGameplay
{
    public class NormalAttackUIJoystick : SpellUIJoystick
    {
        /// <summary>
        /// True after a zero direction has been reported, so repeated dead-zone drags send nothing
        /// more.
        /// </summary>
        private bool isTriggerZeroDragging = false;
        /// <summary>
        /// Replaces the base drag with no CanDrag check, so dragging works in any spell state.
        /// </summary>
        public override void OnDrag(PointerEventData eventData)
        {
            Vector2 currentPos = RectTransformUtility.WorldToScreenPoint(cam, background.transform.position);
            Vector2 radius = background.sizeDelta / 2;
            // Offset from the pad centre in units of the pad radius, scaled by the canvas scale
            // factor, then passed through dead zone and unit-circle clamp.
            Direction = NormalizeInput((eventData.position - currentPos) / (radius * canvas.scaleFactor), radius, cam, deadZone);
            handle.anchoredPosition = Direction * radius * handleRange;

            if (Spell != null && Spell.GetIndicator() != null)
            {
                Spell.GetIndicator().SetDirection(Direction);
            }

            if (Direction != Vector2.zero)
            {
                ShowIndicator();
                isTriggerZeroDragging = false;
                // Non-zero input clears the flag, so the next return to the dead zone reports zero
                // again.
                onDragging?.Invoke(Index, Direction);
            }
            else
            {
                HideIndicator();
                if (!isTriggerZeroDragging)
                {
                    onDragging?.Invoke(Index, Direction);
                    isTriggerZeroDragging = true;
                }
            }
        }
        protected override void SyncSpellState(int spellState)
        {
        }

        protected override void SetSpellState(int spellState)
        {
        }

        protected override void ChangeToCooldown(float currentCoolDown, float cooldown)
        {
        }

        /// <summary>
        /// Always true, so a press shows the indicator and fires onPressDown even during cooldown.
        /// </summary>
        protected override bool CanPressDown()
        {
            return true;
        }
    }
}
