/*
 * Jack's head-throw skill. The head flies as a projectile with its own lifetime and speed. On the
 * first valid unit it hits, it attaches to that unit and applies a buff for the buff's duration.
 * The head turns back when the attach time runs out, when the target dies, when the head ends its
 * own flight, or on Cancel. Two flags drive the channel updates: isHeadTurningBackToNeck and
 * isAttachingToTarget. When the returning head reaches the owner, the real head is shown, the
 * projectile is removed, and FinishChannel unlocks the other skills.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay {
	public class JackSkill2 : BaseJackSkill {
		protected JackSkill2Data jackSkill2Data;
		protected JackSkill2Head jackHead;

		[SerializeField]
		private bool isHeadTurningBackToNeck;
		[SerializeField]
		private int moveHeadToBodyTime;
		
		[Space]
		private IArenaEntity attachingTarget;
		[SerializeField]
		private bool isAttachingToTarget;
		[SerializeField]
		private int attachingTime;

		protected override void Cancel() {
			// Cancel does nothing while the head is still in its first flight. It acts only while
			// the head is attached or returning.
			if (!this.isAttachingToTarget && !this.isHeadTurningBackToNeck) {
				return;
			}
			
			this.OnHeadFinishJourney();
		}

		public override void LoadSpellData(IArenaSpellData spellData) {
			this.jackSkill2Data = spellData as JackSkill2Data;
			
			base.LoadSpellData(spellData);
		}

		protected override void ApplySyncSpellData(BaseArenaSpellSyncData data) {
			base.ApplySyncSpellData(data);
			
			this.jackSkill2Data = this.spellData as JackSkill2Data;
		}

		protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null) {
			// An explicit target wins, otherwise the nearest entity is used. The target serves
			// only for aiming, and selectedTarget is never set.
			if (inputTarget == null) {
				inputTarget = this.FindNearestEntity();
			}

			// A non-zero input direction is kept as given. A zero direction aims at the target, or
			// falls back to the owner's facing. With the owner at the origin and the target at (3,
			// 0, 4), the direction becomes (3, 0, 4), which CreateHead normalizes.
			if (inputDirection.sqrMagnitude == 0 && inputTarget != null) {
				inputDirection = inputTarget.Transform.Position - this.SpellOwner.Transform.Position;	
			}
			else if (inputDirection.sqrMagnitude == 0) {
				inputDirection = this.SpellOwner.Transform.FaceDirection;
			}
			
			this.selectedDirection = inputDirection;
		}

		protected override void ChangeToCasting() {
			this.isHeadTurningBackToNeck = false;
			// Turns the owner toward the throw before casting starts.
			this.SpellOwner.SetRotation(Helper.Math.MathHelper.ConvertDirectionToQuaternionOXZ(this.selectedDirection));
			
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
			this.ChangeState((int)SpellState.Channeling);
		}

		/// <summary>
		/// Does not call base.ChannelingUpdate. Channeling ends only through FinishChannel once the
		/// head arrives.
		/// </summary>
		protected override void ChannelingUpdate(float delta) {
			if (this.isHeadTurningBackToNeck) {
				this.UpdateMoveHeadToBody(delta);
			}

			if (this.isAttachingToTarget) {
				this.UpdateAttachingTarget(delta);
			}
		}

		protected override void FinishChannel() {
			// Resets the return timer and unlocks the other skills before the base ends the
			// channel.
			this.moveHeadToBodyTime = 0;
			this.jackHero.UnlockSkills();
			base.FinishChannel();
		}

		private void UpdateMoveHeadToBody(float delta) {
			// The same clamped millisecond timer as the orbit skill. The head reaches the owner
			// exactly when the timer equals goToNeckDuration.
			this.moveHeadToBodyTime = (int)Mathf.Min(this.moveHeadToBodyTime + delta * 1000, this.jackSkill2Data.goToNeckDuration);
			var progress = (float)this.moveHeadToBodyTime / this.jackSkill2Data.goToNeckDuration;
			this.jackHead.SetPosition(Vector3.Lerp(this.jackHead.Transform.Position, this.SpellOwner.Transform.Position, progress));
			this.jackHead.SetRotation(this.SpellOwner.Transform.Rotation);

			if (this.moveHeadToBodyTime == this.jackSkill2Data.goToNeckDuration) {
				this.jackHero.ShowHead();
				this.jackHead.SetRemoved();
				this.FinishChannel();
			}
		}

		private void UpdateAttachingTarget(float delta) {
			// Counts down in milliseconds from the buff's Duration. With 2000 and delta 0.5, it
			// goes 1500, 1000, 500, 0.
			this.attachingTime = (int)Mathf.Max(this.attachingTime - delta * 1000, 0);
			
			if (this.attachingTime == 0) {
				this.isAttachingToTarget = false;
				
				// Check this in case the attaching target not died
				this.OnHeadFinishJourney();
			}
		}

		private void LaunchHead() {
			this.jackHero.HideHead();
			this.CreateHead(new SpellExecuteData() {
				selectedDirection = this.selectedDirection
			});
		}
		
		private void CreateHead(SpellExecuteData spellExecuteData) {
			// Normalized here, because ProcessExecuteData may pass a raw offset toward the target.
			var direction = spellExecuteData.selectedDirection.normalized;
			var offsetPosition = this.GetProjectileOffsetPosition(direction, this.jackSkill2Data.launchHeadPositionOffset);
			var position = this.SpellOwner.Transform.Position + offsetPosition;
			var rotation = Helper.Math.MathHelper.ConvertDirectionToQuaternionOXZ(direction);

			IProjectileData projectileData = AContentProvider.Instance.GetProjectileData(this.jackSkill2Data.headProjectileID);
			IArenaProjectile projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(projectileData.EntityLogicController, position, rotation);

			if (projectile == null) {
				return;
			}
			
			projectile.LoadProjectileData(projectileData);
			projectile.onDie += this.OnProjectileDie;
			projectile.EntityCollider.ColliderDetector.onTriggerEnter += this.OnProjectileTriggerHit;
			projectile.Initialize(position, rotation);
			projectile.SetCurrentLifeTime(this.jackSkill2Data.headFlyLifeTime);
			projectile.SetCurrentSpeed(this.jackSkill2Data.headFlySpeed);
			this.jackHead = projectile as JackSkill2Head;
			// Plain assignment replaces any earlier delegate, so only this skill reacts when the
			// head's flight ends.
			this.jackHead.onFinishJourney = this.OnHeadFinishJourney;
			AGameController.Instance.AddEntityToManager(projectile);
			projectile.SetActivated(true);
		}

		private void OnHeadFinishJourney() {
			// Shared end point for every way the attachment can end. It flips the flags, drops the
			// death subscription, and sends the head back.
			this.isHeadTurningBackToNeck = true;
			this.isAttachingToTarget = false;
			if (this.attachingTarget is IArenaCharacter) {
				(this.attachingTarget as IArenaCharacter).onUnitDie -= this.OnAttachTargetDie;
			}
			this.attachingTarget = null;
			this.jackHead.TurnBackToNeck();
		}

		/// <summary>
		/// Check order: null, dead attackables, non-Unit tags, then team rules. Anything that is
		/// not an IArenaGameUnit is rejected.
		/// </summary>
		public override bool ValidateTarget(IArenaEntity entity) {
			if (entity == null) {
				return false;
			}
			
			if (entity is IArenaAttackableEntity && (entity as IArenaAttackableEntity).IsDead()) {
				return false;
			}

			if (entity.Tag != EntityTag.Unit) {
				return false;
			}

			if (entity is IArenaGameUnit) {
				var unit = entity as IArenaGameUnit;

				// Two units on the Free team count as enemies of each other, but never the owner
				// itself. Non-Free units on the owner's team fall to the Ally check below.
				if (unit.Team != this.SpellOwner.Team || (unit.Team == ArenaTeam.Free && unit != this.SpellOwner)) {
					if (this.SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Enemy)) {
						return true;
					}
				}

				if (unit == this.spellOwner && this.SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Self)) {
					return true;
				}

				if (unit.Team == this.SpellOwner.Team && unit.Team != ArenaTeam.Free && this.SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Ally)) {
					return true;
				}
			}

			return false;
		}

		private void OnProjectileTriggerHit(Collider collider, IEntityColliderDetector collisionDetector) {
			// A returning head cannot latch on again.
			if (this.isHeadTurningBackToNeck) {
				return;
			}
			
			if (!collider.TryGetComponent<IEntityColliderDetector>(out var collisionActor)) {
				return;
			}

			if (!collisionActor.GetActor().TryGetComponent<IArenaEntity>(out var victim)) {
				return;
			}

			if (!this.ValidateTarget(victim)) {
				return;
			}
			
			collisionDetector.GetActor().TryGetComponent<IArenaProjectile>(out var projectile);
			this.ApplyEffect(victim, projectile);
		}
		
		private void ApplyEffect(IArenaEntity entity, IArenaProjectile projectile) {
			// Only the first valid hit attaches. Later contacts are ignored until the attachment
			// ends.
			if (this.isAttachingToTarget) {
				return;
			}
			
			this.attachingTarget = entity;
			if (this.attachingTarget is IArenaCharacter) {
				(this.attachingTarget as IArenaCharacter).onUnitDie += this.OnAttachTargetDie;
			}
			var buffData = AContentProvider.Instance.GetBuffData(jackSkill2Data.applyBuffId);
			// The head stays attached as long as the buff lasts, counted in the same milliseconds
			// as UpdateAttachingTarget.
			this.attachingTime = buffData.Duration;
			
			// Attach head
			this.jackHead.AttachToTarget(entity as ArenaEntity);
			
			// Attach buff
			this.RaiseTakeBuffEvent(new TakeBuffData(this.SpellOwner, entity, this.jackSkill2Data.applyBuffId));
			
			// Set last, after the head and the buff are in place.
			this.isAttachingToTarget = true;
		}

		private void OnAttachTargetDie(IArenaEntity suspect, IArenaEntity victim) {
			// OnHeadFinishJourney removes the handler again. Removing a handler that is no longer
			// subscribed has no effect on a C# event.
			if (this.attachingTarget is IArenaCharacter) {
				(this.attachingTarget as IArenaCharacter).onUnitDie -= this.OnAttachTargetDie;
			}
			this.OnHeadFinishJourney();
		}

		private void OnProjectileDie(IArenaProjectile projectile) {
			this.jackHead = null;
		}

		public override void Interrupt() {
			// Same interrupt rules as the orbit skill: Idle and Cooldown ignore it, an early
			// Casting jumps to Cooldown, and everything then reaches base.Interrupt.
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
