/*
 * Base state machine for active spells, moving Idle → Casting → Channeling → Cooldown → Idle.
 * `Execute` starts it, and only from Idle. `Refresh` receives delta in seconds and advances the
 * current phase's timer in milliseconds. `SetState` stores the state, resets the cooldown when
 * entering Cooldown, raises the state-change event and runs the entry step for Casting or
 * Channeling. The cast locks movement and rotation and fires `TriggerCast` once at the trigger
 * frame. Finishing the channel clears the owner's casting spell. State and channel time are
 * SyncVars, while cast time and cooldown are kept locally.
 */
using FishNet.Object.Synchronizing;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BaseArenaActiveSpell : AArenaSpell
    {
        [SyncVar]
        protected int currentState = (int)BaseSpellState.Idle;

        [SyncVar]
        protected int currentChannelTime;

        protected int currentCooldown;
        protected int currentCastTime;
        protected int castDuration;
        protected int channelDuration;
        protected bool castFrameTriggered;

        public override int CurrentState => currentState;
        public override int CurrentCoolDown => currentCooldown;
        public override int CurrentChannelTime => currentChannelTime;

        public override bool CanCast()
        {
            // Casting is allowed only from Idle with spell data present.
            return SpellData != null && currentState == (int)BaseSpellState.Idle;
        }

        public override bool CanCancel()
        {
            // Cancelling needs the spell data to allow it and the spell to be in Casting or
            // Channeling.
            return SpellData != null && SpellData.AbleToCancelWhileExecuting
                && (currentState == (int)BaseSpellState.Casting || currentState == (int)BaseSpellState.Channeling);
        }

        public override int GetCooldown()
        {
            if (SpellData == null)
            {
                return 0;
            }

            var cooldown = SpellData.Cooldown;
            if (SpellOwner != null && SpellOwner.Stats != null)
            {
                // A positive rate scales the cooldown, and the result is truncated to an int; zero
                // or negative rates leave it unchanged. For example, 8000 ms with rate 0.75 gives
                // 6000 ms.
                var rate = SpellOwner.Stats.GetStatTotal(CharacterStatType.HeroSkillCdRate);
                if (rate > 0)
                {
                    cooldown = (int)(cooldown * rate);
                }
            }

            return cooldown;
        }

        public override void SetCooldown(int cooldown)
        {
            currentCooldown = cooldown;
        }

        public override void SetState(int state)
        {
            currentState = state;
            // The cooldown restarts only on entering Cooldown, using the owner's current stats.
            if (state == (int)BaseSpellState.Cooldown)
            {
                currentCooldown = GetCooldown();
            }

            // Listeners are notified before the entry step for the new state runs.
            RaiseStateChanged(state);
            switch ((BaseSpellState)state)
            {
                case BaseSpellState.Casting:
                    ChangeToCasting();
                    break;
                case BaseSpellState.Channeling:
                    ChangeToChanneling();
                    break;
                case BaseSpellState.Cooldown:
                    RaiseSpellFinishedEvent();
                    break;
            }
        }

        public override void Execute(Vector3 selectedDirection, IArenaEntity selectedTarget = null)
        {
            // Calls made while the spell is not Idle are ignored and never reach `base.Execute`.
            if (!CanCast())
            {
                return;
            }

            base.Execute(selectedDirection, selectedTarget);
            ChangeState((int)BaseSpellState.Casting);
        }

        public override void Refresh(float delta)
        {
            base.Refresh(delta);
            switch ((BaseSpellState)currentState)
            {
                case BaseSpellState.Casting:
                    CastingUpdate(delta);
                    break;
                case BaseSpellState.Channeling:
                    ChannelingUpdate(delta);
                    break;
                case BaseSpellState.Cooldown:
                    CooldownUpdate(delta);
                    break;
            }
        }

        /// <summary>
        /// The checks run one after the other. If `FinishCast` moved the state to Channeling, the
        /// channel is finished as well.
        /// </summary>
        public override void Interrupt()
        {
            if (currentState == (int)BaseSpellState.Casting)
            {
                FinishCast();
            }

            if (currentState == (int)BaseSpellState.Channeling)
            {
                FinishChannel();
            }

            base.Interrupt();
        }

        protected virtual void ChangeToCasting()
        {
            currentCastTime = 0;
            castFrameTriggered = false;
            // Durations are captured at cast start, so later data changes do not affect a cast
            // already running.
            castDuration = SpellData.CastDuration;
            channelDuration = SpellData.ChannelDuration;
            SpellOwner.SetCastingSpell(this);
            CheckAndLockCastMovement();
            CheckAndLockCastRotation();
            PlayCastAnimation();
        }

        protected virtual void CastingUpdate(float delta)
        {
            // Seconds become ms and the result is truncated to an int, so each 30 fps tick adds 33
            // ms. With a 500 ms cast and trigger frame 300, the trigger fires on tick 10 (330 ms)
            // and the cast finishes on tick 16, clamped to 500.
            currentCastTime = (int)Mathf.Min(currentCastTime + delta * 1000f, castDuration);
            // The trigger frame is clamped to the cast duration, so a trigger set past the end
            // still fires, exactly once per cast.
            if (!castFrameTriggered && currentCastTime >= Mathf.Min(SpellData.CastTriggerFrame, castDuration))
            {
                castFrameTriggered = true;
                TriggerCast();
            }

            // State is checked again because `TriggerCast` in a subclass may already have changed
            // it.
            if (currentState == (int)BaseSpellState.Casting && currentCastTime >= castDuration)
            {
                FinishCast();
            }
        }

        protected virtual void TriggerCast()
        {
        }

        protected virtual void FinishCast()
        {
            CheckAndUnlockCastMovement();
            CheckAndUnlockCastRotation();
            ChangeState((int)BaseSpellState.Channeling);
        }

        protected virtual void ChangeToChanneling()
        {
            currentChannelTime = 0;
            CheckAndLockChannelMovement();
            CheckAndLockChannelRotation();
            PlayChannelAnimation();
        }

        protected virtual void ChannelingUpdate(float delta)
        {
            // With a zero channel duration, the channel finishes on its first refresh.
            currentChannelTime = (int)Mathf.Min(currentChannelTime + delta * 1000f, channelDuration);
            if (currentChannelTime >= channelDuration)
            {
                FinishChannel();
            }
        }

        protected virtual void FinishChannel()
        {
            CheckAndUnlockChannelMovement();
            CheckAndUnlockChannelRotation();
            PlayFinishChannelAnimation();
            // The owner's casting spell is cleared only if it is still this spell, so another
            // spell's claim is left alone.
            if (SpellOwner.CastingSpell == (IArenaSpell)this)
            {
                SpellOwner.SetCastingSpell(null);
            }

            ChangeState((int)BaseSpellState.Cooldown);
        }

        protected virtual void CooldownUpdate(float delta)
        {
            // Clamped at 0. The spell returns to Idle on the tick that reaches 0, or on the first
            // tick when the cooldown is already 0.
            currentCooldown = (int)Mathf.Max(currentCooldown - delta * 1000f, 0);
            if (currentCooldown == 0)
            {
                ChangeState((int)BaseSpellState.Idle);
            }
        }

        protected void PlayCastAnimation()
        {
            PlayAnimation(SpellData.CastAnimation);
        }

        protected void PlayFinishCastAnimation()
        {
            PlayAnimation(SpellData.FinishCastAnimation);
        }

        protected void PlayChannelAnimation()
        {
            PlayAnimation(SpellData.ChannelAnimation);
        }

        protected void PlayFinishChannelAnimation()
        {
            PlayAnimation(SpellData.FinishChannelAnimation);
        }

        private void PlayAnimation(string trigger)
        {
            // Empty or null trigger names play nothing.
            if (!string.IsNullOrEmpty(trigger))
            {
                SpellOwner.TriggerAnimator(trigger);
            }
        }
    }
}
