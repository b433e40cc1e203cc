/*
 * Bomb that first flies a parabola to a landing point, then waits until it is told to chase an
 * entity or head to a position. It is removed on arrival or when its lifetime runs out. Landing
 * triggers the jump animation and onWaitForCommand once. While the bomb waits, Refresh has no
 * matching case, so it stays still and its lifetime is not counted.
 */
using Helper.Math;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LunaTikTikBomb : ParabolaProjectile
    {
        public Action onWaitForCommand;
        public enum TikTikBombState
        {
            Fly,
            WaitForCommand,
            GoToTarget,
            GoToPosition
        }

        protected TikTikBombState currentState;

        IArenaEntity targetEntity;

        public override void Refresh(float delta)
        {
            if(!IsActivated)
            {
                return;
            }

            switch (currentState)
            {
                case TikTikBombState.Fly:
                    FlyUpdate(delta);
                    break;
                case TikTikBombState.GoToTarget:
                    GoToTargetUpdate(delta);
                    break;
                case TikTikBombState.GoToPosition:
                    GoToPositionUpdate(delta);
                    break;
            }
        }



        void FlyUpdate(float delta)
        {
            // Here animationTime is a 0-to-1 fraction, not seconds as in the base class. At speed
            // 500 it advances 0.5 per second, so the flight takes 2 seconds.
            animationTime += delta * CurrentSpeed / 1000f;
            animationTime = Mathf.Min(animationTime, 1f);

            // Calculate new position using the Parabola method
            SetPosition(MathParabola.Parabola(initPosition, targetPosition, calculatedMaxHeight, animationTime));

            // If the projectile is close enough to the target, wait for a command
            if (Vector3.SqrMagnitude(Transform.Position - targetPosition) < 0.01f)
            {
                // Leaving Fly makes this block run only once; a squared distance of 0.01 means the
                // bomb is within 0.1 units.
                currentState = TikTikBombState.WaitForCommand;
                TriggerAnimator("jump");
                onWaitForCommand?.Invoke();
            }
        }

        // Go to the designated position every update
        void GoToPositionUpdate(float delta)
        {
            CurrentLifeTime = (int)Mathf.Max(CurrentLifeTime - (delta * 1000), 0);
            if (CurrentLifeTime == 0)
            {
                SetRemoved();
                return;
            }

            // Lifetime is checked before arrival; either one ends the bomb.
            if (Vector3.SqrMagnitude(targetPosition - Transform.Position) <= 0.01f)
            {
                SetRemoved();
                return;
            }

            // Unlike the flight, this passes the raw CurrentSpeed, not CurrentSpeed divided by
            // 1000.
            Transform.MoveToPosition(targetPosition, CurrentSpeed);
            RotateTo(MathHelper.ConvertDirectionToQuaternionOXZ(targetPosition - Transform.Position), 30);
        }

        // Go to the target every update
        void GoToTargetUpdate(float delta)
        {
            CurrentLifeTime = (int)Mathf.Max(CurrentLifeTime - (delta * 1000), 0);
            if(CurrentLifeTime == 0)
            {
                SetRemoved();
                return;
            }

            if(targetEntity != null)
            {
                // With no entity, the bomb heads to the last targetPosition, which after the
                // flight is its landing point.
                targetPosition = targetEntity.Transform.Position;
            }

            if (Vector3.SqrMagnitude(targetPosition - Transform.Position) <= 0.01f)
            {
                SetRemoved();
                return;
            }

            Transform.MoveToPosition(targetPosition, CurrentSpeed);
            RotateTo(MathHelper.ConvertDirectionToQuaternionOXZ(targetPosition - Transform.Position), 30);
        }

        public override bool CanMove()
        {
            // Returns false only during the flight, while the parabola sets the position directly.
            return currentState !=  TikTikBombState.Fly;
        }

        public override bool CanRotate()
        {
            return currentState != TikTikBombState.Fly;
        }

        public void SetGoToTarget(IArenaEntity entity)
        {
            currentState = TikTikBombState.GoToTarget;
            targetEntity = entity;
        }

        public void SetGoToPosition(Vector3 position)
        {
            currentState = TikTikBombState.GoToPosition;
            targetPosition = position;
        }
    }
}
