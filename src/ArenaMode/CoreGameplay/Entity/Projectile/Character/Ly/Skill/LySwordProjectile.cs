/*
 * Sword projectile that flies along its facing while its millisecond lifetime counts down, and
 * calls onFinishJourney when the lifetime reaches zero. Refresh handles only the Normal state, so
 * after TurnBackToHand the sword stops moving.
 */
using FishNet.Connection;
using FishNet.Object;
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LySwordProjectile : ArenaProjectile
    {
        public enum SwordState
        {
            Normal,
            TurnBack
        }

        public Action onFinishJourney;

        protected SwordState currentState;

        public override bool CanMove()
        {
            return true;
        }

        public override bool CanRotate()
        {
            return true;
        }

        public override void Refresh(float delta)
        {
            if (!IsActivated)
            {
                return;
            }

            switch (currentState)
            {
                case SwordState.Normal:
                    NormalStateUpdate(delta);
                    break;
            }
        }

        private void NormalStateUpdate(float delta)
        {
            CurrentLifeTime = (int)Mathf.Max(CurrentLifeTime - (delta * 1000), 0);
            if (CurrentLifeTime == 0)
            {
                // The sword is not removed here, so this fires again on every refresh while the
                // state stays Normal.
                onFinishJourney?.Invoke();
                return;
            }
            MoveDirection(Transform.FaceDirection.normalized, CurrentSpeed / 1000f);
        }

        public void TurnBackToHand()
        {
            currentState = SwordState.TurnBack;
        }
    }
}
