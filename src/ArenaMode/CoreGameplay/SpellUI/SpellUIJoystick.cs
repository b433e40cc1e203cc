/*
 * Draggable spell joystick built on SpellUIButton. Start centres the pad and handle. Pointer down
 * resets the direction. Drag turns the pointer offset into a clamped unit-circle Direction that
 * moves the handle and aims the indicator. Pointer up sends the base press-up and then the last
 * direction through onEndDragging. Press and drag are both allowed only while the spell is Idle,
 * unless a subclass overrides them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ArenaMode.CoreGameplay
{
    public class SpellUIJoystick : SpellUIButton,IDragHandler
    {
        [SerializeField] protected RectTransform handle;

        [SerializeField] protected float deadZone = 0;
        /// <summary>
        /// Last computed aim, kept after release until the next accepted pointer down resets it.
        /// </summary>
        public Vector2 Direction { get; protected set; }

        public override bool IsButtonSpell()
        {
            return false;
        }

        /// <summary>
        /// Centred pivots and anchors make a zero anchoredPosition the pad centre, so Direction *
        /// radius places the handle directly.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Vector2 center = new Vector2(0.5f, 0.5f);
            background.pivot = center;
            handle.anchorMin = center;
            handle.anchorMax = center;
            handle.pivot = center;
            handle.anchoredPosition = Vector2.zero;
        }
        
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // Checked again after base, because the reset applies only to an accepted press.
            if (!CanPressDown())
            {
                return;
            }
            Direction = Vector2.zero;
            handle.anchoredPosition = Vector2.zero;
        }

        protected virtual bool CanDrag()
        {
            return Spell.CurrentState == (int) BaseSpellState.Idle;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!CanDrag())
            {
                return;
            }
            Vector2 currentPos = RectTransformUtility.WorldToScreenPoint(cam, background.transform.position);
            Vector2 radius = background.sizeDelta / 2;
            // Pointer offset from the pad centre in pad radii, corrected for canvas scale, so a
            // value of 1 sits on the pad edge.
            Direction = NormalizeInput((eventData.position - currentPos) / (radius * canvas.scaleFactor), radius, cam, deadZone);
            handle.anchoredPosition = Direction * radius * handleRange;

            if (Spell != null && Spell.GetIndicator() != null)
            {
                Spell.GetIndicator().SetDirection(Direction);
            }

            // Dead-zone input sends nothing, so listeners keep the last non-zero direction.
            if (Direction != Vector2.zero)
            {
                onDragging?.Invoke(Index, Direction);
            }

        }



        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // Runs after base, which has already hidden the indicator and sent onPressUp. It sends
            // the final Direction even when the release was outside handleRange.
            onEndDragging?.Invoke(Index, Direction);
            handle.anchoredPosition = Vector2.zero;
        }
        
        /// <summary>
        /// Inside the dead zone the result is zero, beyond the unit circle it is normalised, and
        /// otherwise it is unchanged. With deadZone 0.1: (0.03,0.04) gives zero, (0.3,0.4) is
        /// returned as is, and (3,4) becomes (0.6,0.8).
        /// </summary>
        protected virtual Vector2 NormalizeInput(Vector2 input, Vector2 radius, Camera cam, float deadZone)
        {
            if (input.magnitude <= deadZone)
            {
                return Vector2.zero;
            }
            if (input.magnitude > 1)
            {
                return input.normalized;
            }

            return input;
        }
    }
}
