/*
 * Implements basic attacks as an Idle, Casting, Cooldown state machine with millisecond timers
 * advanced by Refresh. Execute resolves the direction and target, enters Casting, takes the
 * owner's casting slot, faces the target, applies the configured locks and plays the animation.
 * During Casting, TriggerCast fires once at the trigger frame and FinishCast ends the cast.
 * Cooldown, scaled by attack speed, then counts down to Idle. Subclasses put their hit in
 * TriggerCast and use the helpers for damage, projectiles, hit checks and VFX.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public abstract class BaseNormalAttackSpell : AArenaSpell
    {
        protected int currentState = (int)NormalAttackSpellState.Idle;
        protected int currentCooldown;
        protected int currentCastTime;
        protected bool castFrameTriggered;

        public override int CurrentState => currentState;
        public override int CurrentCoolDown => currentCooldown;
        /// <summary>
        /// Normal attacks have no channel, so they report zero channel time.
        /// </summary>
        public override int CurrentChannelTime => 0;

        public override bool CanCancel()
        {
            return SpellData != null && SpellData.AbleToCancelWhileExecuting;
        }

        public override bool CanCast()
        {
            // Only Idle can cast, so both Casting and Cooldown block a new attack.
            return SpellData != null && currentState == (int)NormalAttackSpellState.Idle;
        }

        public override int GetCooldown()
        {
            if (SpellData == null)
            {
                return 0;
            }

            var attackSpeed = SpellOwner != null && SpellOwner.Stats != null ? SpellOwner.Stats.GetStatTotal(CharacterStatType.AttackSpeed) : 0;
            // The cooldown is divided by attack speed and truncated, so 1000 ms at speed 1.25
            // gives 800. A zero or negative speed, or a missing owner, falls back to the raw
            // cooldown.
            return attackSpeed > 0 ? (int)(SpellData.Cooldown / attackSpeed) : SpellData.Cooldown;
        }

        public override void SetState(int state)
        {
            currentState = state;
            RaiseStateChanged(state);
        }

        public override void SetCooldown(int cooldown)
        {
            currentCooldown = cooldown;
        }

        public override void Execute(Vector3 selectedDirection, IArenaEntity selectedTarget = null)
        {
            if (!CanCast())
            {
                return;
            }

            base.Execute(selectedDirection, selectedTarget);
            ChangeToCasting();
        }

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            // The direction is flattened onto the ground plane. With no direction given, the
            // nearest entity becomes the target.
            inputDirection.y = 0;
            if (inputDirection.sqrMagnitude == 0)
            {
                inputTarget = FindNearestEntity();
                if (inputTarget != null)
                {
                    inputDirection = inputTarget.Transform.Position - SpellOwner.Transform.Position;
                    inputDirection.y = 0;
                }
            }

            selectedTarget = inputTarget;
            // With no direction and no target, or a target straight above, the owner's current
            // facing is used. Any other direction is normalized.
            selectedDirection = inputDirection.sqrMagnitude == 0 ? SpellOwner.Transform.FaceDirection : inputDirection.normalized;
        }

        protected virtual void ChangeToCasting()
        {
            currentCastTime = 0;
            castFrameTriggered = false;
            SetState((int)NormalAttackSpellState.Casting);
            SpellOwner.SetCastingSpell(this);
            FaceSelectedDirection();
            CheckAndLockCastMovement();
            CheckAndLockCastRotation();
            PlayCastAnimation();
            // A cast with zero or negative duration triggers and finishes in the same call, so the
            // attack goes straight to Cooldown or Idle.
            if (SpellData.CastDuration <= 0)
            {
                castFrameTriggered = true;
                TriggerCast();
                FinishCast();
            }
        }

        protected void FaceSelectedDirection()
        {
            if (SpellOwner is IArenaHero hero)
            {
                hero.FaceToDirectionForAWhile(selectedDirection, Const.ATTACK_SOFT_LOCK_ROTATION_TIME);
            }
            else
            {
                SpellOwner.SetRotation(Quaternion.LookRotation(selectedDirection, Vector3.up));
            }
        }

        protected virtual void PlayCastAnimation()
        {
            if (!string.IsNullOrEmpty(SpellData.CastAnimation))
            {
                SpellOwner.TriggerAnimator(SpellData.CastAnimation);
            }
        }

        protected virtual void TriggerCast()
        {
        }

        protected virtual void FinishCast()
        {
            CheckAndUnlockCastMovement();
            CheckAndUnlockCastRotation();
            // The slot is cleared only if this spell still holds it, so a spell that took over the
            // slot is not released.
            if (SpellOwner.CastingSpell == (IArenaSpell)this)
            {
                SpellOwner.SetCastingSpell(null);
            }

            RaiseSpellFinishedEvent();
            ChangeToCooldown();
        }

        protected virtual void ChangeToCooldown()
        {
            // The cooldown is computed when the cast finishes, so attack speed changes made during
            // the cast are counted.
            currentCooldown = GetCooldown();
            if (currentCooldown <= 0)
            {
                ChangeToIdle();
                return;
            }

            SetState((int)NormalAttackSpellState.Cooldown);
        }

        protected virtual void ChangeToIdle()
        {
            currentCooldown = 0;
            SetState((int)NormalAttackSpellState.Idle);
        }

        public override void Refresh(float delta)
        {
            base.Refresh(delta);
            // Seconds become whole milliseconds by truncation, so 0.0166 s advances the timers by
            // 16.
            var deltaMs = (int)(delta * 1000);
            switch ((NormalAttackSpellState)currentState)
            {
                case NormalAttackSpellState.Casting:
                    CastingUpdate(deltaMs);
                    break;
                case NormalAttackSpellState.Cooldown:
                    // The value is clamped at 0 so an overshoot can't go negative, and reaching 0
                    // returns to Idle.
                    currentCooldown = Mathf.Max(0, currentCooldown - deltaMs);
                    if (currentCooldown == 0)
                    {
                        ChangeToIdle();
                    }

                    break;
            }
        }

        protected virtual void CastingUpdate(int deltaMs)
        {
            currentCastTime += deltaMs;
            // The trigger frame is capped at the cast duration, so a trigger set past the end
            // still fires on the finishing tick, before FinishCast. The flag keeps the hit to once
            // per cast.
            if (!castFrameTriggered && currentCastTime >= Mathf.Min(SpellData.CastTriggerFrame, SpellData.CastDuration))
            {
                castFrameTriggered = true;
                TriggerCast();
            }

            // On the tick that reaches the end, FinishCast runs right after the trigger check.
            if (currentCastTime >= SpellData.CastDuration)
            {
                FinishCast();
            }
        }

        public override void Interrupt()
        {
            // An interrupted cast still goes through FinishCast, so the locks are released and the
            // cooldown starts. TriggerCast does not run if the trigger frame had not been reached.
            if (currentState == (int)NormalAttackSpellState.Casting)
            {
                FinishCast();
            }

            base.Interrupt();
        }

        protected virtual float CalculateAttackDamage()
        {
            // DamageScale is a percentage of ATK, so flat 20 plus ATK 100 at scale 150 gives 20 +
            // 150 = 170.
            return SpellData.FlatDamage + SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) * (SpellData.DamageScale / 100f);
        }

        // Creates a projectile of this spell's owner and sets it flying.
        protected IArenaProjectile LaunchProjectile(IProjectileData projectileData, Vector3 position, Quaternion rotation, int lifeTime, int speed, ProjectileEvent onDie, OnTrigger onHit)
        {
            // Returns null when no projectile is created. Otherwise data, source, callbacks,
            // lifetime and speed are all set before the projectile is added to the manager and
            // activated.
            var projectile = ArenaServiceLocator.GetService<IEntityCreator>()
                .CreateProjectile(projectileData.EntityLogicController, position, rotation);
            if (projectile == null)
            {
                return null;
            }

            projectile.LoadProjectileData(projectileData);
            if (projectile is ArenaProjectile arenaProjectile)
            {
                arenaProjectile.SetSource(SpellOwner);
            }

            projectile.onDie += onDie;
            projectile.EntityCollider.ColliderDetector.onTriggerEnter += onHit;
            projectile.Initialize(position, rotation);
            projectile.SetCurrentLifeTime(lifeTime);
            projectile.SetCurrentSpeed(speed);
            AGameController.Instance.AddEntityToManager(projectile);
            projectile.SetActivated(true);
            return projectile;
        }

        // The entity that a projectile of this spell touched (not the owner), and the projectile itself.
        protected bool TryGetProjectileHit(Collider collider, IEntityColliderDetector collisionDetector, out IArenaEntity hitEntity, out IArenaProjectile projectile)
        {
            hitEntity = null;
            projectile = null;
            // The checks short-circuit in order: the touched collider must have a detector whose
            // actor is an entity other than the owner, and the detecting actor must be a
            // projectile. On false, hitEntity may still be filled.
            return collider.TryGetComponent(out IEntityColliderDetector entityColliderDetector) && entityColliderDetector.GetActor() != null
                && entityColliderDetector.GetActor().TryGetComponent(out hitEntity) && hitEntity != SpellOwner
                && collisionDetector.GetActor().TryGetComponent(out projectile);
        }

        protected void ShowVfx(string vfxId, Vector3 position, Quaternion rotation)
        {
            // A null or empty VFX id shows nothing.
            if (!string.IsNullOrEmpty(vfxId))
            {
                RaiseShowVfx(new ShowVfxData(vfxId, position, rotation));
            }
        }
    }
}
