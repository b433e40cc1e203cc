/*
 * Jack's fireball barrage. Casting hides the head and locks the other skills. While channeling,
 * the skill fires fireballCount fireballs evenly spaced over ChannelDuration. Each one aims at a
 * random valid unit within CastRange, or at a random nearby point if there is none. Each
 * fireball's target point is stored in a dictionary. When the fireball dies, every valid unit
 * within fireballAoeRadius of that point gets a buff and a hit effect. FinishChannel shows the
 * head and unlocks the skills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ArenaMode.CoreGameplay {
	public class JackSkill3 : BaseJackSkill {
		protected Dictionary<IArenaProjectile, SpellExecuteData> fireballs = new();
		protected JackSkill3Data jackSkill3Data;
		
		private int launchFireballInterval;
		private int currentLaunchFireballTime;

		public override void LoadSpellData(IArenaSpellData spellData) {
			this.jackSkill3Data = spellData as JackSkill3Data;
			
			base.LoadSpellData(spellData);
		}

		protected override void ApplySyncSpellData(BaseArenaSpellSyncData data) {
			base.ApplySyncSpellData(data);
			
			this.jackSkill3Data = this.spellData as JackSkill3Data;
		}

		/// <summary>
		/// No input is used. Aim is chosen separately for each fireball at launch.
		/// </summary>
		protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null) { }
		
		protected override void TriggerCast() {
			// Unlike the other two skills, locking and hiding happen before base.TriggerCast.
			this.jackHero.LockOtherSkills(this);
			this.jackHero.HideHead();
			this.SpellOwner.SetCastingSpell(null);
			base.TriggerCast();
		}

		protected override void FinishCast() {
			this.CheckAndUnlockCastMovement();
			this.CheckAndUnlockCastRotation();
			this.ChangeState((int)SpellState.Channeling);
		}

		protected override void ChangeToChanneling() {
			// Integer division, so fireballCount must be non-zero. ChannelDuration 3000 with 5
			// fireballs gives 600 ms. With 7 fireballs it gives 428 ms, which truncates 4 ms away.
			this.launchFireballInterval = this.SpellData.ChannelDuration / this.jackSkill3Data.fireballCount;
			this.currentLaunchFireballTime = 0;
			base.ChangeToChanneling();
		}

		protected override void ChannelingUpdate(float delta) {
			// Clamped so the equality check can match. Time past the interval is dropped on reset.
			// With an interval of 600 and delta 0.25, the timer goes 250, 500, 600, fire, so shots
			// land every 750 ms.
			this.currentLaunchFireballTime = (int)Mathf.Min(this.currentLaunchFireballTime + delta * 1000, this.launchFireballInterval);

			if (this.currentLaunchFireballTime == this.launchFireballInterval) {
				this.currentLaunchFireballTime = 0;
				this.LaunchFireball();
			}

			base.ChannelingUpdate(delta);
		}
		
		/// <summary>
		/// Lock and Unlock do nothing, so calls from the other skills never block this one.
		/// </summary>
		public override void Lock() { }

		public override void Unlock() { }

		protected override void Cancel() {
			// Outside channeling the head is not hidden by this skill, so there is nothing to
			// undo.
			if (this.CurrentState != (int)SpellState.Channeling) {
				return;
			}
			
			this.FinishChannel();
		}

		protected override void FinishChannel() {
			this.jackHero.ShowHead();
			this.jackHero.UnlockSkills();
			base.FinishChannel();
		}

		private IArenaEntity RandomTarget() {
			var candidates = AGameController.Instance.FilterEntity(target => {
				// Compares squared distances, so the sqrt is never taken. CastRange and positions
				// share the same units.
				if (Vector3.SqrMagnitude(this.spellOwner.Transform.Position - target.Transform.Position) > Mathf.Pow(this.SpellData.CastRange, 2)) {
					return false;
				}
			
				if (!this.ValidateTarget(target)) {
					return false;
				}
			
				return true;
			}).ToList();

			if (candidates.Count == 0) {
				return null;
			}

			// The int overload of Random.Range excludes the max, so every candidate index is
			// equally likely.
			return candidates[Random.Range(0, candidates.Count)];
		}

		/// <summary>
		/// Same rules as the head-throw skill, with the tag check before the dead check.
		/// </summary>
		public override bool ValidateTarget(IArenaEntity entity) {
			if (entity == null) {
				return false;
			}

			if (entity.Tag != EntityTag.Unit) {
				return false;
			}
            
			if (entity is IArenaAttackableEntity && (entity as IArenaAttackableEntity).IsDead()) {
				return false;
			}
			
			if (entity is IArenaGameUnit) {
				var unit = entity as IArenaGameUnit;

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

		private void LaunchFireball() {
			var target = this.RandomTarget();
			// With no valid unit in range, the fireball still fires, at a random point.
			var targetPosition = target == null ? this.RandomPosition() : target.Transform.Position;
			var direction = Vector3.Normalize(targetPosition - this.SpellOwner.Transform.Position);
			// The offset is added in world space and is not rotated by the owner's facing.
			var position = this.SpellOwner.Transform.Position + this.jackSkill3Data.launchFireballPositionOffset;
			this.ShowMuzzleVfx(position);
			var rotation = Helper.Math.MathHelper.ConvertDirectionToQuaternionOXZ(direction);

			IProjectileData projectileData = AContentProvider.Instance.GetProjectileData(this.jackSkill3Data.fireballProjectileID);
			IArenaProjectile projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(projectileData.EntityLogicController, position, rotation);

			if (projectile == null) {
				return;
			}
			
			projectile.LoadProjectileData(projectileData);
			projectile.onDie += this.OnProjectileDie;
			projectile.Initialize(position, rotation);
			// Parabola projectiles need the landing point to shape their arc.
			if (projectile is ParabolaProjectile) {
				(projectile as ParabolaProjectile).SetTargetPosition(targetPosition);
			}
			projectile.SetCurrentLifeTime(-1);
			projectile.SetCurrentSpeed(this.jackSkill3Data.fireballSpeed);
			AGameController.Instance.AddEntityToManager(projectile);
			projectile.SetActivated(true);
			// Keyed by projectile, so the blast lands at the recorded target point rather than
			// where the projectile dies.
			this.fireballs.Add(projectile, new SpellExecuteData() {
				selectPosition = targetPosition,
			});
		}

		private void ShowMuzzleVfx(Vector3 position) {
			this.RaiseShowVfx(new ShowVfxData(this.jackSkill3Data.muzzleVfxId, position, Quaternion.identity, this.spellOwner));
		}

		private void OnProjectileDie(IArenaProjectile projectile) {
			this.ApplyAoe(this.fireballs[projectile].selectPosition);
			this.ShowAoeVfx(this.fireballs[projectile].selectPosition);
			this.fireballs.Remove(projectile);
		}

		private void ShowAoeVfx(Vector3 selectPosition) {
			this.RaiseShowVfx(new ShowVfxData(this.jackSkill3Data.aoeVfxId, selectPosition, Quaternion.identity, null));
		}

		private void ApplyAoe(Vector3 position) {
			// The radius is stored in thousandths of a unit, so 2500 means 2.5.
			var overlappedEnemies = this.OverlapsSphere(position, this.jackSkill3Data.fireballAoeRadius / 1000f);

			if (overlappedEnemies == null) {
				return;
			}

			var validEnemies = overlappedEnemies.Where(entity => this.ValidateTarget(entity)).ToList();
			
			foreach (var enemy in validEnemies) {
				if (enemy == null) {
					continue;
				}
				
				this.ShowHitVfx(enemy);
				// Applies only a buff and deals no direct damage.
				this.RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, enemy, this.jackSkill3Data.applyBuffId));
			}
		}

		private void ShowHitVfx(IArenaEntity entity) {
			this.RaiseShowVfx(new ShowVfxData(this.jackSkill3Data.hitVfxId, entity.Transform.Position, entity.Transform.Rotation, entity as ArenaEntity));
		}

		private Vector3 RandomPosition() {
			// Picks a uniform point in a square of side CastRange centred on the owner. A
			// CastRange of 10 gives x and z in [-5, 5].
			float range = this.SpellData.CastRange / 2;
			float x = Random.Range(-range, range);
			float z = Random.Range(-range, range);
			return this.SpellOwner.Transform.Position + new Vector3(x, 0, z);
		}

		public override void Interrupt() {
			// Same interrupt rules as the other Jack skills.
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
