/*
 * Lobbed bomb that explodes where it lands. ProcessExecuteData turns the input into a direction
 * and a ground point, ChangeToCasting faces the owner that way, and TriggerCast launches a
 * projectile aimed at that point. The explosion is driven by the projectile's death:
 * OnProjectileDie damages valid targets around it, shows the blast effect and sound, and drops the
 * bomb's stored execute data.
 */
using System.Collections.Generic;
using System.Linq;
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class FireFoxSkill3 : HeroActiveSpell
    {
        protected FoxSkill3Data foxSkill3Data;
        /// <summary>
        /// Execute data for each bomb in flight, removed when its bomb dies.
        /// </summary>
        protected Dictionary<IArenaProjectile, SpellExecuteData> bombExecuteDatas = new();

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            // With no chosen target the nearest entity is used; the result can still be null.
            if (inputTarget == null)
            {
                inputTarget = FindNearestEntity();
            }

            // Aim-at-target mode applies only when there is no direction input and a target was
            // found.
            if (inputDirection.sqrMagnitude == 0 && inputTarget != null)
            {
                var directionToTarget = inputTarget.Transform.Position - SpellOwner.Transform.Position;
                inputDirection = directionToTarget.normalized;
                // Targets beyond range are clamped to it: a target 10 away with CastRange 8 gives
                // a point 8 along the way.
                if (directionToTarget.sqrMagnitude > Mathf.Pow(foxSkill3Data.CastRange, 2))
                {
                    selectedPosition = SpellOwner.Transform.Position + inputDirection.normalized * SpellData.CastRange;
                }
                else
                {
                    selectedPosition = inputTarget.Transform.Position;
                }
            }
            else
            {
                // Otherwise the direction input is used, or the facing when there is none.
                if (inputDirection.sqrMagnitude == 0)
                {
                    inputDirection = SpellOwner.Transform.FaceDirection;
                }

                // Input length scales the distance: CastRange 8 and magnitude 0.5 put the point 4
                // away, while a unit-length facing gives the full range.
                selectedPosition = SpellOwner.Transform.Position + inputDirection.normalized * SpellData.CastRange * inputDirection.magnitude;
            }

            selectedDirection = inputDirection;
            // Flattened so the landing point is at ground height.
            selectedPosition.y = 0;
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            foxSkill3Data = spellData as FoxSkill3Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            foxSkill3Data = spellData as FoxSkill3Data;
        }

        protected override void ChangeToCasting()
        {
            // Rotating before the base casting step makes the cast play facing the throw.
            SpellOwner.SetRotation(MathHelper.ConvertDirectionToQuaternionOXZ(selectedDirection));
            base.ChangeToCasting();
        }

        protected override void TriggerCast()
        {
            // Direction, target and position are copied into a new record that travels with this
            // bomb.
            LaunchBomb(new SpellExecuteData
            {
                selectedDirection = selectedDirection,
                selectedTarget = selectedTarget,
                selectPosition = selectedPosition
            });
            base.TriggerCast();
        }

        protected virtual void LaunchBomb(SpellExecuteData spellExecuteData)
        {
            Vector3 fwd = spellExecuteData.selectedDirection.normalized;
            // The spawn point is the owner's position plus an offset built from the forward
            // direction and bombPositionOffset.
            var spawnPositionOffset = GetProjectileOffsetPosition(fwd, foxSkill3Data.bombPositionOffset);
            var spawnPosition = SpellOwner.Transform.Position + spawnPositionOffset;
            var spawnRotation = MathHelper.ConvertDirectionToQuaternionOXZ(fwd);

            IProjectileData projectileData = AContentProvider.Instance.GetProjectileData(foxSkill3Data.bombProjectileID);
            var projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(
                projectileData.EntityLogicController, spawnPosition, spawnRotation);

            if (projectile == null)
            {
                return;
            }

            projectile.LoadProjectileData(projectileData);
            // Subscribed before activation so the explosion handler is in place for the bomb's
            // whole flight.
            projectile.onDie += OnProjectileDie;

            projectile.Initialize(spawnPosition, spawnRotation);
            // Only parabola projectiles receive the landing point.
            if (projectile is ParabolaProjectile parabolaProjectile)
            {
                parabolaProjectile.SetTargetPosition(spellExecuteData.selectPosition);
            }

            projectile.SetCurrentLifeTime(-1);
            projectile.SetCurrentSpeed(foxSkill3Data.bombSpeed);
            AGameController.Instance.AddEntityToManager(projectile);
            projectile.SetActivated(true);

            // Dictionary.Add throws if the same projectile is already a key.
            bombExecuteDatas.Add(projectile, spellExecuteData);
        }

        protected virtual void OnProjectileDie(IArenaProjectile projectile)
        {
            // The explosion uses the bomb's position at death, not selectedPosition.
            ApplyAoe(projectile.Transform.Position);
            ShowAoeVfx(projectile.Transform.Position);
            PlayAoeSfx(projectile.Transform.Position);
            bombExecuteDatas.Remove(projectile);
        }

        private void PlayAoeSfx(Vector3 position)
        {
            // not synced
            RaisePlaySfx(new PlaySfxData(
                foxSkill3Data.bombBlowSfxId,
                position));
        }

        private void ShowAoeVfx(Vector3 position)
        {
            // not synced
            RaiseShowVfx(new ShowVfxData(
                foxSkill3Data.bombBlowVfxId,
                position, Quaternion.identity,
                attachTarget: null, createdVfxHandler: null));
        }

        protected virtual void ApplyAoe(Vector3 position)
        {
            var overlappingEntities = OverlapsSphere(position, foxSkill3Data.aoeRadius / 1000f);
            if (overlappingEntities == null) return;

            var hitEntities = overlappingEntities.Where(entity => ValidateTarget(entity)).ToList();
            // Computed once per explosion; e.g. flat 100, ATK 150 and scale 200 give 100 + 300 =
            // 400.
            var totalDamage = SpellData.FlatDamage + SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) * (SpellData.DamageScale / 100f);

            foreach (var entity in hitEntities)
            {
                ApplyDamage(totalDamage, entity);
            }
        }

        public override void Interrupt()
        {
            switch (CurrentState)
            {
                case (int)BaseSpellState.Idle or (int)BaseSpellState.Cooldown:
                    return;
                case (int)BaseSpellState.Casting:
                    if (!castFrameTriggered)
                    {
                        // Before the cast frame nothing has been launched, so the cast simply
                        // ends; a bomb already in flight still explodes when it dies.
                        FinishCast();
                    }

                    break;
            }

            base.Interrupt();
        }
    }
}
