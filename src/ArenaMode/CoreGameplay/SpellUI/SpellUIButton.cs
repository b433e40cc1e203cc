/*
 * On-screen spell button: binds one spell to its icon, covers, cooldown text and optional buff
 * fill, and turns pointer input into press events. SetData stores the index and spell, loads the
 * icon asynchronously, then syncs the visuals to the spell's current state. State-change callbacks
 * then drive casting and cooldown covers through SetSpellState. A cancellable per-frame loop
 * animates the cooldown. Pointer down is gated by CanPressDown and shows the spell indicator.
 * Pointer up hides it and reports whether release stayed within handleRange pad radii.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace ArenaMode.CoreGameplay
{
    public class SpellUIButton : BaseSpellUIVirtualController, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Image spellIcon;
        [SerializeField] protected RectTransform background;
        [SerializeField] protected Image cooldownCover;
        [SerializeField] protected GameObject castingCover;
        [SerializeField] protected TMP_Text textCooldown;
        [SerializeField] protected Image imageBuffFill;

        /// <summary>
        /// Release radius, in pad radii, inside which pointer-up still counts as a cast.
        /// </summary>
        [SerializeField] protected float handleRange = 1;
        protected Canvas canvas;
        /// <summary>
        /// Stays null unless the canvas is Screen Space - Camera, which is the value
        /// RectTransformUtility expects for an overlay canvas.
        /// </summary>
        protected Camera cam;
        protected RectTransform baseRect;
        protected CancellationTokenSource cooldownTokenSource;
        public int Index { get; protected set; }
        public IArenaSpell Spell { get; protected set; }

        public override bool IsButtonSpell()
        {
            return true;
        }

        protected virtual void Start()
        {
            baseRect = GetComponent<RectTransform>();
            canvas = GetComponentInParent<Canvas>();
            if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                cam = canvas.worldCamera;
            }
        }

        public override void SetData(int index, IArenaSpell spell)
        {
            Index = index;
            Spell = spell;
            ApplySpellIcon(spell.SpellData.IconPath);
            base.SetData(index, spell);
            // Syncing after base setup shows a spell that was bound mid-cooldown or mid-cast
            // correctly at once.
            SyncSpellState(spell.CurrentState);
        }

        /// <summary>
        /// async void: the sprite appears when loading finishes. A null result or a thrown
        /// exception keeps the previous sprite.
        /// </summary>
        protected async void ApplySpellIcon(string iconPath)
        {
            try
            {
                var icon = await ResourceLoader.LoadSprite(iconPath);
                if (icon == null)
                {
                    return;
                }
                spellIcon.sprite = icon;
            }
            catch (Exception e)
            {
            }
        }

        protected override void OnSpellStateChange(int spellState)
        {
            SetSpellState(spellState);
        }

        /// <summary>
        /// Used when binding to match the current state without a transition. It differs from
        /// SetSpellState in Idle and Cooldown handling. Cooldown is in milliseconds: 2500 of 5000
        /// shows "3" (rounded up) and fill 0.5, then animates from 2.5 s over a 5 s total.
        /// </summary>
        protected virtual void SyncSpellState(int spellState)
        {
            switch ((BaseSpellState) spellState)
            {
                case BaseSpellState.Casting:
                    SpellChangeToCasting();
                    break;
                case BaseSpellState.Channeling:
                    break;
                case BaseSpellState.Idle:
                    cooldownCover.gameObject.SetActive(false);
                    castingCover.SetActive(false);
                    break;
                case BaseSpellState.Cooldown:
                    textCooldown.text = Mathf.CeilToInt(Spell.CurrentCoolDown / 1000f).ToString();
                    cooldownCover.fillAmount = (float) Spell.CurrentCoolDown / Spell.GetCooldown();
                    ChangeToCooldown(Spell.CurrentCoolDown/1000f, Spell.GetCooldown()/1000f);
                    cooldownCover.gameObject.SetActive(true);
                    break;
            }
        }

        protected virtual void SetSpellState(int spellState)
        {
            switch ((BaseSpellState) spellState)
            {
                case BaseSpellState.Casting:
                    SpellChangeToCasting();
                    break;
                case BaseSpellState.Channeling:
                    break;
                case BaseSpellState.Idle:
                    SpellChangeToIdle();
                    break;
                case BaseSpellState.Cooldown:
                    SpellChangeToCooldown();
                    break;
            }
        }


        /// <summary>
        /// Idle clears both covers, so the button reads as ready.
        /// </summary>
        private void SpellChangeToIdle()
        {
            cooldownCover.gameObject.SetActive(false);
            castingCover.SetActive(false);
        }


        protected virtual void SpellChangeToCasting()
        {
            castingCover.SetActive(true);
        }

        protected virtual void SpellChangeToCooldown()
        {
            castingCover.gameObject.SetActive(false);
            // Unlike the sync path, this truncates: 2500 ms shows "2". It also hides the casting
            // cover left over from the cast.
            textCooldown.text = ((int) (Spell.CurrentCoolDown / 1000f)).ToString();
            cooldownCover.fillAmount = (float) Spell.CurrentCoolDown / Spell.GetCooldown();
            ChangeToCooldown(Spell.CurrentCoolDown/1000f, Spell.GetCooldown()/1000f);
            cooldownCover.gameObject.SetActive(true);
        }

        /// <summary>
        /// Each call cancels the running loop and counts down by frame time. It writes whole
        /// seconds (truncated) and the remaining fraction until 0, which leaves "0" and an empty
        /// cover. Cancellation from Yield lands in the empty catch.
        /// </summary>
        protected virtual async void ChangeToCooldown(float currentCoolDown, float cooldown)
        {
            if (cooldownTokenSource != null)
            {
                cooldownTokenSource.Cancel();
            }
            cooldownTokenSource = new CancellationTokenSource();
            try
            {
                while (currentCoolDown > 0)
                {
                    currentCoolDown = Mathf.Max(0, currentCoolDown - Time.deltaTime);
                    textCooldown.text = ((int) currentCoolDown).ToString();
                    cooldownCover.fillAmount = currentCoolDown / cooldown;
                    await UniTask.Yield(cooldownTokenSource.Token);
                }
            }
            catch
            {
                
            }

        }

        protected virtual bool CanPressDown()
        {
            // Only an Idle spell accepts a press; subclasses widen this.
            return Spell.CurrentState == (int) BaseSpellState.Idle;
        }
        
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (!CanPressDown())
            {
                return;
            }
            ShowIndicator();
            onPressDown?.Invoke(Index);
        }

        protected virtual void ShowIndicator()
        {
            if (Spell != null && Spell.GetIndicator() != null)
            {
                Spell.GetIndicator().Show();
            }
        }

        /// <summary>
        /// Not gated by CanPressDown, so every release hides the indicator and fires onPressUp.
        /// Example: 100 px pad radius, scale 1, release 150 px from centre gives magnitude 1.5,
        /// which is above a handleRange of 1, so false is sent.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Vector2 currentPos = RectTransformUtility.WorldToScreenPoint(cam, background.transform.position);
            Vector2 radius = background.sizeDelta / 2;
            Vector2 Direction = (eventData.position - currentPos) / (radius * canvas.scaleFactor);
            HideIndicator();
            onPressUp?.Invoke(Index, Direction.magnitude <= handleRange);
        }

        protected virtual void HideIndicator()
        {
            if (Spell != null && Spell.GetIndicator() != null)
            {
                Spell.GetIndicator().Hide();
            }
        }

        /// <summary>
        /// Converts a screen point to a position relative to baseRect, shifted by its pivot and the
        /// background's anchorMax. If the point cannot be mapped to the rectangle, it returns zero.
        /// </summary>
        protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition)
        {
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(baseRect, screenPosition, cam, out localPoint))
            {
                var pivotOffset = baseRect.pivot * baseRect.sizeDelta;
                return localPoint - (background.anchorMax * baseRect.sizeDelta) + pivotOffset;
            }
            return Vector2.zero;
        }
    }
}
