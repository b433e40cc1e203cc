/*
 * Throws a bomb projectile toward a point chosen from the input or from the nearest entity. When
 * the bomb reports that it is waiting, and after an optional delay, it is given a run lifetime and
 * speed. It then runs either at the nearest valid target within its search range or toward a
 * random nearby point. When it dies, the explosion damages and buffs valid targets within a
 * radius. The tiktikBomb field is shared by the launch, the async wait callback and the die
 * handler; the die handler sets it to null.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LunaSkill2 : HeroActiveSpell
    {
        protected LunaSkill2Data lunaSkill2Data;

        /// <summary>
        /// Holds the current bomb; it is null when no bomb exists or after the bomb has died.
        /// </summary>
        private IArenaProjectile tiktikBomb;

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            if (inputTarget == null)
            {
                // With no explicit target, the base nearest-entity search supplies one, which may
                // still be null.
                inputTarget = FindNearestEntity();
            }

            // With no direction but a target, the spell aims at the target and clamps the point to
            // cast range. With range 6, a target 10 away gives a point 6 along the line, while a
            // target 4 away gives the target's own position.
            if (inputDirection.sqrMagnitude == 0 && inputTarget != null)
            {
                var directionToTarget = inputTarget.Transform.Position - SpellOwner.Transform.Position;

                inputDirection = directionToTarget.normalized;

                if (directionToTarget.sqrMagnitude > Mathf.Pow(lunaSkill2Data.CastRange, 2))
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
                if (inputDirection.sqrMagnitude == 0)
                {
                    // With neither input nor target, the owner's facing is used at its own length.
                    inputDirection = SpellOwner.Transform.FaceDirection;
                }

                // The input length scales the range, the same way as a direct aim.
                selectedPosition = SpellOwner.Transform.Position + inputDirection.normalized * SpellData.CastRange * inputDirection.magnitude;
            }

            // In this branch the stored direction keeps the input's length and is not normalised.
            selectedDirection = inputDirection;
            selectedPosition.y = 0;
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            lunaSkill2Data = spellData as LunaSkill2Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);

            lunaSkill2Data = spellData as LunaSkill2Data;
        }

        protected override void ChangeToCasting()
        {
            SpellOwner.SetRotation(selectedDirection.ConvertDirectionToQuaternionOXZ());

            base.ChangeToCasting();
        }

        protected override void TriggerCast()
        {
            LaunchTikBomb(new SpellExecuteData()
            {
                selectedDirection = Vector3.Normalize(selectedPosition - SpellOwner.Transform.Position),
                selectPosition = selectedPosition
            });

            base.TriggerCast();
        }

        private void LaunchTikBomb(SpellExecuteData spellExecuteData)
        {
            var launchDirection = spellExecuteData.selectedDirection;
            var launchOffset = GetProjectileOffsetPosition(launchDirection, lunaSkill2Data.tikbombPositionOffset);
            Vector3 launchPosition = SpellOwner.Transform.Position + launchOffset;
            var launchRotation = launchDirection.ConvertDirectionToQuaternionOXZ();

            var projectileData = AContentProvider.Instance.GetProjectileData(lunaSkill2Data.flyTikbombProjectileId);

            var projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(projectileData.EntityLogicController, launchPosition, launchRotation);

            if (projectile == null) return;

            // Network ownership of the bomb passes to the spell owner's owner when the container
            // carries a FishNet NetworkObject.
            if (projectile.GetContainer().TryGetComponent<FishNet.Object.NetworkObject>(out var networkObject))
            {
                networkObject.GiveOwnership(spellOwner.Owner);
            }

            projectile.LoadProjectileData(projectileData);
            projectile.onDie += OnProjectileDie;
            projectile.Initialize(launchPosition, launchRotation);

            if (projectile is LunaTikTikBomb tikbomb)
            {
                tikbomb.SetTargetPosition(spellExecuteData.selectPosition);
                // Assigned with =, so this spell is the bomb's only wait-for-command callback.
                tikbomb.onWaitForCommand = OnBombWaitForCommand;
            }

            projectile.SetCurrentLifeTime(-1);
            projectile.SetCurrentSpeed(lunaSkill2Data.flyTikbombSpeed);

            AGameController.Instance.AddEntityToManager(projectile);
            projectile.SetActivated(true);
            // Stored only after activation; a failed creation leaves the previous value in place.
            tiktikBomb = projectile;
        }

        /// <summary>
        /// An async void method: nothing awaits it, and it resumes on its own after the delay.
        /// </summary>
        private async void OnBombWaitForCommand()
        {
            if (lunaSkill2Data.moveDelay != 0)
            {
                // UniTask.Delay with a whole number reads it as milliseconds.
                await UniTask.Delay(lunaSkill2Data.moveDelay);
            }

            // The bomb may have died during the delay, since OnProjectileDie clears the field.
            if (tiktikBomb == null)
            {
                Debug.Log("Tiktik bomb is null");

                return;
            }

            tiktikBomb.SetCurrentLifeTime(lunaSkill2Data.tikbombRunLifeTime);
            tiktikBomb.SetCurrentSpeed(lunaSkill2Data.tikbombRunSpeed);

            // The predicate limits the search to the bomb's search range and to valid, targetable
            // entities.
            var targetUnit = AGameController.Instance.FindNearestEntity(tiktikBomb.Transform.Position, TikBombFindTarget);

            if (targetUnit == null)
            {
                // With no target, each axis gets a random offset. A search range of 4000 becomes 4
                // units, so each offset lies between -2 and 2.
                float randomX = Random.Range(-0.5f, 0.5f) * lunaSkill2Data.tikbombTargetFindRange / 1000f;
                float randomZ = Random.Range(-0.5f, 0.5f) * lunaSkill2Data.tikbombTargetFindRange / 1000f;

                var targetPosition = tiktikBomb.Transform.Position + new Vector3(randomX, 0, randomZ);
                if (tiktikBomb is LunaTikTikBomb tikbomb)
                {
                    tikbomb.SetGoToPosition(targetPosition);
                }
            }
            else
            {
                if (tiktikBomb is LunaTikTikBomb tikbomb)
                {
                    tikbomb.SetGoToTarget(targetUnit);
                }
            }
        }

        private void OnProjectileDie(IArenaProjectile projectile)
        {
            // Every death of the bomb triggers the explosion at its last position, whatever caused
            // it.
            ApplyAoe(projectile.Transform.Position);
            ShowExplodeVfx(projectile.Transform.Position);
            PlayExplodeSfx(projectile.Transform.Position);

            tiktikBomb = null;
        }

        private void PlayExplodeSfx(Vector3 position)
        {
            RaisePlaySfx(new PlaySfxData(lunaSkill2Data.bombExplodeSfxId, position));
        }

        private void ShowExplodeVfx(Vector3 position)
        {
            RaiseShowVfx(new ShowVfxData(lunaSkill2Data.bombExplodeVfxId, position, Quaternion.identity));
        }

        private void ApplyAoe(Vector3 position)
        {
            // The radius is divided by 1000, so a value of 2500 becomes a sphere of 2.5 units.
            var hitEntities = OverlapsSphere(position, lunaSkill2Data.tikbombExplodeRadius / 1000f);

            if (hitEntities == null) return;

            // Overlap results are filtered with the same team rules the base ValidateTarget
            // applies.
            var validTargetEntities = hitEntities.Where((entity) => ValidateTarget(entity)).ToList();

            // Damage is flat damage plus ATK times DamageScale divided by 100, computed once and
            // dealt in full to every target.
            float damage = SpellData.FlatDamage + SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) * (SpellData.DamageScale / 100);

            foreach (var entity in validTargetEntities)
            {
                ApplyDamage(damage, entity);
                RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, entity, lunaSkill2Data.buffAffectId));
            }
        }
        /// <summary>
        /// Can override, but the base logic must be the same
        /// </summary>
        protected virtual bool TikBombFindTarget(IArenaEntity entity)
        {
            // Compares squared distances to skip a square root. It reads tiktikBomb, so it is only
            // meaningful while a bomb exists.
            if ((entity.Transform.Position - tiktikBomb.Transform.Position).sqrMagnitude > Mathf.Pow(lunaSkill2Data.tikbombTargetFindRange / 1000f, 2)) return false;

            if (!entity.CanBeTargeted()) return false;

            return ValidateTarget(entity);
        }

        public override void Interrupt()
        {
            switch ((BaseSpellState)CurrentState)
            {
                // Idle and Cooldown ignore the interrupt; a cast still before its cast frame is
                // finished before the base interrupt runs.
                case BaseSpellState.Idle:
                case BaseSpellState.Cooldown:
                    return;
                case BaseSpellState.Casting:
                    {
                        if (!castFrameTriggered)
                        {
                            FinishCast();
                        }
                        break;
                    }
            }

            base.Interrupt();
        }
    }
}
