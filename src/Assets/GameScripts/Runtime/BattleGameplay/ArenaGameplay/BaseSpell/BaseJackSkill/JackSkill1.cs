/*
 * Jack's orbiting-head skill. Casting hides the hero's head, locks Jack's other skills and spawns
 * a head projectile. During channeling, every update circles the head around the owner, and each
 * recast steps to the next orbit radius and speed pair through tweens. FinishChannel only sets
 * isFinishSkill. Later updates pull the head back to the owner over goToNeckDuration milliseconds,
 * then show the real head, remove the projectile, unlock the skills and enter Cooldown. Each valid
 * unit the head touches takes flat damage plus damage scaled by ATK.
 */
using UnityEngine;
using DG.Tweening;

namespace ArenaMode.CoreGameplay {
	public class JackSkill1 : BaseJackSkill {
		protected JackSkill1Data jackSkill1Data;
		protected IArenaProjectile jackHead;
		
		private int currentOrbitIndex;
		private Tweener changeRadiusTween;
		private Tweener changeSpeedTween;
		
		private bool isFinishSkill;
		
		private float currentOrbitRadius;
		private float currentOrbitSpeed;
		private float currentOrbitAngle;
		private int moveHeadToBodyTime;
		
		private Vector3 orbitRotationDirection = Vector3.zero;

		public override void LoadSpellData(IArenaSpellData spellData) {
			this.jackSkill1Data = spellData as JackSkill1Data;
			
			base.LoadSpellData(spellData);
		}

		protected override void ApplySyncSpellData(BaseArenaSpellSyncData data) {
			base.ApplySyncSpellData(data);
			
			this.jackSkill1Data = this.spellData as JackSkill1Data;
		}

		public override bool AbleToRecast() {
			// Recast is offered only in the same window that Execute treats as an orbit switch:
			// channeling, before the return to the neck has begun.
			return this.CurrentState == (int)SpellState.Channeling && !this.isFinishSkill;
		}

		protected override void Cancel() {
			// Outside channeling there is no orbiting head to tidy up.
			if (this.CurrentState != (int)SpellState.Channeling) {
				return;
			}
			
			// FinishChannel sets the flags. The head is then shown and removed at once, so it
			// skips the flight back.
			this.FinishChannel();
			this.jackHero.ShowHead();
			this.jackHead.SetRemoved();
		}

		public override void Execute(Vector3 inputDirection, IArenaEntity inputTarget = null) {
			// A recast never reaches base.Execute. It only advances the orbit tier.
			if (this.CurrentState == (int)SpellState.Channeling && !this.isFinishSkill) {
				this.SwitchOrbitRadius();
				return;
			}
			
			base.Execute(inputDirection, inputTarget);
		}

		public override bool CanCast() {
			// Replaces the base check rather than extending it. Casting is allowed from Idle or as
			// a recast during the orbit phase, never while locked.
			return (this.CurrentState == (int)BaseSpellState.Idle || (this.CurrentState == (int)SpellState.Channeling && !this.isFinishSkill)) && !this.IsLocked;
		}

		protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null) {
			// Input is ignored. The head is launched along the owner's current facing from the
			// owner's position.
			this.selectedDirection = this.SpellOwner.Transform.FaceDirection;
			this.selectedPosition = this.SpellOwner.Transform.Position;
			this.selectedTarget = null;
		}

		protected override void ChangeToCasting() {
			// -1 makes the first SwitchOrbitRadius tween from zero radius and zero speed up to
			// tier 0.
			this.currentOrbitIndex = -1;
			this.isFinishSkill = false;
			base.ChangeToCasting();
		}

		protected override void TriggerCast() {
			base.TriggerCast();
			this.jackHero.LockOtherSkills(this);
			this.SpellOwner.SetCastingSpell(null);
			this.LaunchHead();
		}

		protected override void FinishCast() {
			this.CheckAndUnlockCastMovement();
			this.CheckAndUnlockCastRotation();
			// Does not call base.FinishCast. It releases the cast locks and moves straight to
			// Channeling.
			this.ChangeState((int)SpellState.Channeling);
		}

		protected override void ChangeToChanneling() {
			base.ChangeToChanneling();
		}

		protected override void ChannelingUpdate(float delta) {
			// Once the return has started, base.ChannelingUpdate no longer runs. The spell ends
			// only when the head reaches the owner and Cooldown is set below.
			if (this.isFinishSkill) {
				this.UpdateMoveHeadToBody(delta);
				return;
			}
			
			base.ChannelingUpdate(delta);
			this.UpdateJackHead(delta);
		}

		private void UpdateMoveHeadToBody(float delta) {
			// Elapsed milliseconds are clamped to goToNeckDuration so the equality check below can
			// match. With a duration of 300 and delta 0.1, the time goes 100, 200, 300, giving
			// lerp factors of 0.33, 0.67 and 1. Each step lerps from the head's current position,
			// and the last one lands it on the owner.
			this.moveHeadToBodyTime = (int)Mathf.Min(this.moveHeadToBodyTime + delta * 1000, this.jackSkill1Data.goToNeckDuration);
			this.jackHead.SetPosition(Vector3.Lerp(this.jackHead.Transform.Position, this.SpellOwner.Transform.Position, (float)this.moveHeadToBodyTime / this.jackSkill1Data.goToNeckDuration));
			this.jackHead.SetRotation(this.SpellOwner.Transform.Rotation);
			
			if(this.moveHeadToBodyTime == this.jackSkill1Data.goToNeckDuration) {
				this.jackHero.ShowHead();
				this.jackHead.SetRemoved();
				this.jackHero.UnlockSkills();
				this.ChangeState((int)BaseSpellState.Cooldown);
			}
		}

		protected override void FinishChannel() {
			// Does not change state or call base. The spell stays in Channeling while the head
			// flies back.
			this.moveHeadToBodyTime = 0;
			this.isFinishSkill = true;
			this.PlayFinishChannelAnimation();
			this.CheckAndUnlockChannelMovement();
			this.CheckAndUnlockChannelRotation();
		}

		private void UpdateJackHead(float delta) {
			if (this.jackHead == null) {
				return;
			}

			// The angle is in degrees, because it feeds Quaternion.Euler below.
			this.currentOrbitAngle += this.currentOrbitSpeed * delta % 360f;
			// orbitRotationDirection is (0, 0, radius). Rotating it about Y sets the head radius
			// units from the owner on the XZ plane. With radius 2 and angle 90, the offset is (2,
			// 0, 0).
			this.jackHead.SetPosition(this.SpellOwner.Transform.Position + Quaternion.Euler(0, this.currentOrbitAngle, 0) * this.orbitRotationDirection);
			// Keeps the head facing the owner.
			this.jackHead.SetRotation(Quaternion.LookRotation(this.SpellOwner.Transform.Position - this.jackHead.Transform.Position, Vector3.up));
		}

		private void LaunchHead() {
			this.jackHero.HideHead();
			this.CreateHead(new SpellExecuteData() {
				selectedDirection = this.selectedDirection,
				selectedTarget = this.selectedTarget
			});
			this.SwitchOrbitRadius();
		}

		private void CreateHead(SpellExecuteData spellExecuteData) {
			var direction = spellExecuteData.selectedDirection;
			var offsetPosition = this.GetProjectileOffsetPosition(direction, this.jackSkill1Data.launchHeadPositionOffset);
			var position = this.SpellOwner.Transform.Position + offsetPosition;
			var rotation = Helper.Math.MathHelper.ConvertDirectionToQuaternionOXZ(direction);

			IProjectileData projectileData = AContentProvider.Instance.GetProjectileData(this.jackSkill1Data.headProjectileID);
			IArenaProjectile projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(projectileData.EntityLogicController, position, rotation);

			// If creation fails, jackHead is not assigned, and UpdateJackHead does nothing while
			// it is null.
			if (projectile == null) {
				return;
			}

			projectile.LoadProjectileData(projectileData);
			projectile.onDie += this.OnProjectileDie;
			projectile.EntityCollider.ColliderDetector.onTriggerEnter += this.OnProjectileTriggerHit;
			projectile.Initialize(position, rotation);
			projectile.SetCurrentLifeTime(-1);
			projectile.SetCurrentSpeed(-1);
			AGameController.Instance.AddEntityToManager(projectile);
			projectile.SetActivated(true);
			this.jackHead = projectile;
		}

		private void OnProjectileTriggerHit(Collider collider, IEntityColliderDetector collisionDetector) {
			// Resolves the hit in three steps: collider, then detector component, then the
			// detector's actor, then that actor's IArenaEntity.
			if (!collider.TryGetComponent<IEntityColliderDetector>(out var collisionActor)) {
				return;
			}

			if (!collisionActor.GetActor().TryGetComponent<IArenaEntity>(out var victim)) {
				return;
			}

			if (!this.ValidateTarget(victim)) {
				return;
			}

			this.ApplyEffect(victim, this.jackHead);
		}

		private void ApplyEffect(IArenaEntity entity, IArenaProjectile projectile) {
			// Entities that are not attackable skip this check and still take damage.
			if (entity is IArenaAttackableEntity && !(entity as IArenaAttackableEntity).CanTakeDamage()) {
				return;
			}

			float atk = this.spellOwner.Stats.GetStatTotal(CharacterStatType.ATK);
			// DamageScale is a percentage. FlatDamage 50, ATK 200 and DamageScale 150 give 50 +
			// 200 * 1.5 = 350.
			float damage = this.SpellData.FlatDamage + atk * (this.SpellData.DamageScale / 100f);

			this.ShowHitVfx(projectile.Transform.Position);
			this.ApplyDamage(damage, entity);
		}

		private void ShowHitVfx(Vector3 position) {
			this.RaiseShowVfx(new ShowVfxData(this.jackSkill1Data.hitVfxId, position, Quaternion.identity, null, null));
		}

		private void OnProjectileDie(IArenaProjectile projectile) {
			// Clearing the reference stops the orbit updates.
			this.jackHead = null;
		}

		private void SwitchOrbitRadius() {
			// Start values come from the current tier's configured values, not from a
			// half-finished tween. With three distances, the index goes -1, 0, 1, 2, 0.
			float oldValue = this.currentOrbitIndex == -1 ? 0 : this.jackSkill1Data.orbitDistances[this.currentOrbitIndex];
			float oldSpeed = this.currentOrbitIndex == -1 ? 0 : this.jackSkill1Data.orbitSpeeds[this.currentOrbitIndex];
			
			this.currentOrbitIndex++;

			// Only orbitDistances bounds the wrap. orbitSpeeds is read with the same index, so it
			// needs at least as many entries.
			if (this.currentOrbitIndex >= this.jackSkill1Data.orbitDistances.Length) {
				this.currentOrbitIndex = 0;
			}

			// Killing the running tween keeps two tweens from writing the radius at once.
			if (this.changeRadiusTween != null && this.changeRadiusTween.IsPlaying()) {
				this.changeRadiusTween.Kill();
			}

			this.changeRadiusTween = DOVirtual.Float(oldValue, this.jackSkill1Data.orbitDistances[this.currentOrbitIndex], this.jackSkill1Data.changeOrbitDuration / 1000f, value => {
				// Distances are stored in thousandths of a unit, so 1500 becomes a radius of 1.5.
				this.currentOrbitRadius = value / 1000;
				this.orbitRotationDirection.z = this.currentOrbitRadius;
			});

			if (this.changeSpeedTween != null && this.changeSpeedTween.IsPlaying()) {
				this.changeSpeedTween.Kill();
			}

			this.changeSpeedTween = DOVirtual.Float(oldSpeed, this.jackSkill1Data.orbitSpeeds[this.currentOrbitIndex], this.jackSkill1Data.changeOrbitDuration / 1000f, value => {
				// Speeds are also scaled by 1/1000 and are applied as degrees per second.
				this.currentOrbitSpeed = value / 1000;
			});
		}

		public override void Interrupt() {
			// Idle and Cooldown ignore interrupts. A cast interrupted before its cast frame
			// releases its locks and jumps to Cooldown, then still runs base.Interrupt. A
			// channeling skill goes straight to base.Interrupt.
			switch ((BaseSpellState)this.CurrentState) {
				case BaseSpellState.Idle:
				case BaseSpellState.Cooldown:
					return;
				case BaseSpellState.Casting:
					if (!this.castFrameTriggered) {
						this.CheckAndUnlockCastMovement();
						this.CheckAndUnlockCastRotation();
						this.ChangeState((int)SpellState.Cooldown);
					}
					break;
			}
			
			base.Interrupt();
		}
	}
}
