/*
 * Head projectile with three states. In Normal it counts down its lifetime and flies along its
 * facing; in Attaching it sticks beside a target; in TurnBackToNeck each refresh does nothing.
 * Owners switch states through AttachToTarget and TurnBackToNeck, and listen to onFinishJourney.
 */
using FishNet.Connection;
using FishNet.Object;
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class JackSkill2Head : ArenaProjectile
    {
        protected enum HeadState
        {
            Normal,
            Attaching,
            TurnBackToNeck
        }

        public Action onFinishJourney;

        protected HeadState currentState;
        ArenaEntity attachedTarget;
        Vector3 initAttachDirection;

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
                case HeadState.Normal:

                    NormalStateUpdate(delta);
                    break;
                case HeadState.Attaching:
                    AttachingStateUpdate(delta);
                    break;

                case HeadState.TurnBackToNeck:
                    TurnBackToNeckUpdate(delta);
                    break;
            }
        }

        void TurnBackToNeckUpdate(float delta)
        {

        }

        void AttachingStateUpdate(float delta)
        {
            if(attachedTarget == null)
            {
                return;
            }

            // Re-placed on every refresh, so the head follows the target at a fixed horizontal
            // offset.
            SetPosition(attachedTarget.Transform.Position + initAttachDirection * 1.2f);
        }

        private void NormalStateUpdate(float delta)
        {
            CurrentLifeTime = (int)Mathf.Max(CurrentLifeTime - (delta * 1000), 0);
            if (CurrentLifeTime == 0)
            {
                // The head is not removed here, so while the state stays Normal with zero lifetime
                // this fires again on every refresh.
                onFinishJourney?.Invoke();
                return;
            }
            MoveDirection(Transform.FaceDirection.normalized, CurrentSpeed / 1000f);
        }

        public void TurnBackToNeck()
        {
            currentState = HeadState.TurnBackToNeck;
         
        }

        public void AttachToTarget(ArenaEntity target)
        {
            currentState = HeadState.Attaching;
            initAttachDirection = Vector3.Normalize(Transform.Position - target.Transform.Position);
            // Y is zeroed after normalizing, so the offset can be shorter than 1.2. For example, a
            // direction of (0.6, 0.8, 0) becomes (0.6, 0, 0), and the head sits 0.72 from the
            // target.
            initAttachDirection.y = 0;
            DoAttachToTarget(target);

            if(IsServer)
            {
                // Clients receive the server's direction instead of computing it from their own
                // positions, so every side places the head the same way.
                ClientRpcAttachToTarget(target, initAttachDirection);
            }
        }

        void DoAttachToTarget(ArenaEntity target)
        {
            // A null target is ignored, and any earlier attached target is kept.
            if(target == null)
            {
                return;
            }
            attachedTarget = target;
        }

        [ObserversRpc]
        void ClientRpcAttachToTarget(ArenaEntity target, Vector3 attachDirection)
        {
            currentState = HeadState.Attaching;
            initAttachDirection = attachDirection;
            DoAttachToTarget(target);
        }
    }
}
