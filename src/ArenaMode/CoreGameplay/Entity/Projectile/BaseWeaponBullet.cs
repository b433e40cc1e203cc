/*
 * Straight-flying bullet that moves along its facing on each active refresh after the base
 * lifetime countdown, and raises onDie before it is removed.
 */
namespace ArenaMode.CoreGameplay
{
    public class BaseWeaponBullet : ArenaProjectile
    {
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
            base.Refresh(delta);
            // Checked again because the base countdown may have just removed the bullet.
            if (IsActivated == false)
            {
                return;
            }
            MoveDirection(Transform.FaceDirection, CurrentSpeed / 1000f);
        }

        public override void SetRemoved()
        {
            RaiseDie();
            base.SetRemoved();
        }
    }
}
