/*
 * Projectile that follows a parabola from its start to a target point, then removes itself and
 * raises onDie on landing. SetTargetPosition must be called before refreshes start. The flight
 * time is derived from the distance and CurrentSpeed.
 */
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ParabolaProjectile : ArenaProjectile
    {
        [SerializeField] protected float maxHeight = 2;

        protected float calculatedMaxHeight;
        protected float animationTime;
        protected Vector3 targetPosition;

        protected Vector3 initPosition;

        protected float maxAnimationTime;

        public override void Initialize(Vector3 position, Quaternion rotation)
        {
            base.Initialize(position, rotation);
            initPosition = position;
            // The apex height is absolute: a start y of 1 with maxHeight 2 gives 3.
            calculatedMaxHeight = position.y + maxHeight;
        }

        public void SetTargetPosition(Vector3 position)
        {
            targetPosition = position;
        }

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
            if (IsActivated == false)
            {
                return;
            }

            // Recomputed on each refresh. For example, 10 units at CurrentSpeed 5000 (5 units per
            // second) gives 2 seconds, and animationTime accumulates delta seconds toward that
            // value.
            maxAnimationTime = Vector3.Magnitude(targetPosition - initPosition) / (CurrentSpeed / 1000f);
            animationTime = Mathf.Min(animationTime + delta, maxAnimationTime);

            SetPosition(MathParabola.Parabola(initPosition, targetPosition, calculatedMaxHeight, animationTime / maxAnimationTime));
            // The Min above makes this exact equality reachable.
            if(animationTime == maxAnimationTime)
            {
                SetRemoved();
            }
        }

        public override void SetRemoved()
        {
            RaiseDie();
            base.SetRemoved();
        }
    }
}
