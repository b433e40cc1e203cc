/*
 * Throws a carrot projectile at a point on the ground, and where that projectile dies it spawns a
 * time-field projectile that keeps buffing the units standing inside it. ProcessExecuteData picks
 * the point and direction, ChangeToCasting turns the owner toward it, and TriggerCast launches the
 * carrot. One OnProjectileDie handler serves both projectiles and tells them apart by the stored
 * key-value pairs. While the field lives, trigger-stay callbacks collect entities into
 * hitEntities. LateRefresh then sends a buff to each collected entity once per short tick and
 * empties the lists, so units must be collected again to keep receiving it. A CharacterDie
 * listener, registered only while the spell is active, removes dead victims from hitEntities.
 */
using System.Collections.Generic;
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LunaSkill1 : HeroActiveSpell
    {
        protected LunaSkill1Data lunaSkill1Data;

        /// <summary>
        /// Tracks only the latest carrot; a default pair (null key) means no carrot is in flight.
        /// </summary>
        protected KeyValuePair<IArenaProjectile, SpellExecuteData> lunaCarrotData;
        /// <summary>
        /// Tracks the current time field; the key is reset to null when the field dies.
        /// </summary>
        protected KeyValuePair<IArenaProjectile, SpellExecuteData> timeFieldData;

        public override void SetActive(bool value)
        {
            base.SetActive(value);
            if (value)
            {
                ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
            }
            else
            {
                ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
            }
        }

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            // With no input, the target point is the owner's own position, so the carrot lands at
            // the owner's feet.
            if (inputDirection.sqrMagnitude == 0)
            {
                selectedPosition = SpellOwner.Transform.Position;
            }
            else
            {
                // The input's length scales the range: with CastRange 8 and an input of length
                // 0.5, the point is 4 units away along the input.
                selectedPosition = SpellOwner.Transform.Position + inputDirection.normalized * SpellData.CastRange * inputDirection.magnitude;
            }

            // Flattens the point to ground height; the direction below is taken from this
            // flattened point.
            selectedPosition.y = 0;

            // Vector3.Normalize returns a zero vector when both points coincide, as in the
            // no-input case.
            selectedDirection = Vector3.Normalize(selectedPosition - SpellOwner.Transform.Position);
        }
        public override void LoadSpellData(IArenaSpellData spellData)
        {
            // The as-cast yields null when the data is not LunaSkill1Data.
            lunaSkill1Data = spellData as LunaSkill1Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);

            // Runs after the base sync so that it reads the spellData the sync has just applied.
            lunaSkill1Data = spellData as LunaSkill1Data;
        }

        protected override void ChangeToCasting()
        {
            SpellOwner.SetRotation(selectedDirection.ConvertDirectionToQuaternionOXZ());

            base.ChangeToCasting();
        }

        protected override void TriggerCast()
        {
            // The direction is recomputed from the owner's position at the cast frame, not the one
            // stored when the target was picked.
            LaunchCarrot(
                new SpellExecuteData()
                {
                    selectPosition = selectedPosition,
                    selectedDirection = Vector3.Normalize(selectedPosition - SpellOwner.Transform.Position),
                });

            base.TriggerCast();
        }

        private void LaunchCarrot(SpellExecuteData spellExecuteData)
        {
            var launchDirection = spellExecuteData.selectedDirection;
            // The spawn point is shifted from the owner along the launch direction by the
            // configured offset.
            var launchOffset = GetProjectileOffsetPosition(launchDirection, lunaSkill1Data.launchCarrotOffset);
            Vector3 launchPosition = SpellOwner.Transform.Position + launchOffset;
            var launchRotation = launchDirection.ConvertDirectionToQuaternionOXZ();

            var projectileData = AContentProvider.Instance.GetProjectileData(lunaSkill1Data.carrotProjectileId);

            var projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(projectileData.EntityLogicController, launchPosition, launchRotation);

            // If creation fails, nothing is tracked and no time field can follow.
            if (projectile == null) return;

            projectile.LoadProjectileData(projectileData);
            // Subscribed before Initialize and activation, so every death of this carrot reaches
            // OnProjectileDie.
            projectile.onDie += OnProjectileDie;
            projectile.Initialize(launchPosition, launchRotation);

            // Only a parabola projectile is given the explicit landing point; other projectile
            // types use just the launch position and rotation.
            if (projectile is ParabolaProjectile parabolaProjectile)
            {
                parabolaProjectile.SetTargetPosition(spellExecuteData.selectPosition);
            }

            projectile.SetCurrentLifeTime(-1);
            projectile.SetCurrentSpeed(lunaSkill1Data.carrotProjectileSpeed);

            // Remembered so that OnProjectileDie can recognise this carrot; a later launch
            // replaces the reference.
            lunaCarrotData = new KeyValuePair<IArenaProjectile, SpellExecuteData>(projectile, spellExecuteData);

            AGameController.Instance.AddEntityToManager(projectile);
            projectile.SetActivated(true);
        }

        private void OnProjectileDie(IArenaProjectile projectile)
        {
            // spawn shape when projectile blow up
            if (lunaCarrotData.Key != null && projectile == lunaCarrotData.Key)
            {
                // The field appears where the carrot was when it died.
                CreateTimeField(projectile.Transform.Position);
                lunaCarrotData = new KeyValuePair<IArenaProjectile, SpellExecuteData>();
                projectile.SetRemoved();
            }

            // remove shape when out of time
            if (timeFieldData.Key != null && projectile == timeFieldData.Key)
            {
                // Cleared before removal; a new field created later is tracked again in this slot.
                timeFieldData = new KeyValuePair<IArenaProjectile, SpellExecuteData>();

                projectile.SetRemoved();
                return;
            }
        }

        private void CreateTimeField(Vector3 position)
        {
            PlayTimeFieldSfx(position);

            var projectileData = AContentProvider.Instance.GetProjectileData(lunaSkill1Data.timeFieldProjectileId);

            var projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(projectileData.EntityLogicController, position, Quaternion.identity);

            if (projectile == null) return;

            projectile.LoadProjectileData(projectileData);
            projectile.Initialize(position, Quaternion.identity);
            // The field reuses the shared die handler, which matches it through timeFieldData.
            projectile.onDie += OnProjectileDie;

            // These callbacks fill and prune hitCollider and hitEntities, which
            // ApplyBuffHitEntities consumes.
            projectile.EntityCollider.ColliderDetector.onTriggerStay += OnTimeFieldTriggerStay;
            projectile.EntityCollider.ColliderDetector.onTriggerExit += OnTimeFieldTriggerExit;

            // Unlike the carrot, the field gets a lifetime from data, and its expiry reaches
            // OnProjectileDie.
            projectile.SetCurrentLifeTime(lunaSkill1Data.timeFieldProjectileLifeTime);

            timeFieldData = new KeyValuePair<IArenaProjectile, SpellExecuteData>(projectile, new SpellExecuteData()
            {
                selectPosition = position,
            });

            AGameController.Instance.AddEntityToManager(projectile);
            projectile.SetActivated(true);
        }

        private void PlayTimeFieldSfx(Vector3 position)
        {
            RaisePlaySfx(new PlaySfxData(lunaSkill1Data.timeFieldSfxId, position));
        }

        /// <summary>
        /// Buff interval in the same units as lateDelta; with a lateDelta of 0.02 the counter
        /// reaches 0.06 on the third call and fires.
        /// </summary>
        private float applyBufftick = 0.05f;
        private float currentBuffTick = 0f;
        /// <summary>
        /// Keeps trigger-stay from processing the same collider more than once in a tick.
        /// </summary>
        private readonly List<Collider> hitCollider = new List<Collider>();
        private readonly List<IArenaEntity> hitEntities = new List<IArenaEntity>();

        private void OnCharacterDie(object obj)
        {
            // A direct cast, so a payload of any other type throws.
            var data = (CharacterDieData)obj;

            // If the victim is not an ArenaEntity, the as-cast gives null and nothing is removed.
            hitEntities.Remove(data.victim as ArenaEntity);
        }

        public override void LateRefresh(float lateDelta)
        {
            base.LateRefresh(lateDelta);
            ApplyBuffHitEntities(lateDelta);
        }

        private void ApplyBuffHitEntities(float lateDelta)
        {
            // The counter resets to zero instead of subtracting the interval, so any overshoot
            // past 0.05 is dropped.
            currentBuffTick += lateDelta;
            if (currentBuffTick >= applyBufftick)
            {
                if (hitEntities.Count > 0)
                {
                    // Null entries are skipped; every other entity receives one buff event per
                    // tick.
                    for (int i = hitEntities.Count - 1; i >= 0; i--)
                    {
                        if (hitEntities[i] != null)
                            RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, hitEntities[i], lunaSkill1Data.effectBuffId));
                    }
                    // Both lists are emptied, so only units that trigger-stay reports again keep
                    // being buffed on later ticks.
                    hitEntities.Clear();
                    hitCollider.Clear();
                }

                currentBuffTick = 0f;
            }
        }

        private void OnTimeFieldTriggerStay(Collider collider, IEntityColliderDetector collisionDetector)
        {
            // The collider is recorded before the entity checks, so colliders without an entity
            // are also skipped for the rest of the tick.
            if (hitCollider.Contains(collider)) return;

            hitCollider.Add(collider);

            if (!collider.TryGetComponent<IEntityColliderDetector>(out var detector)) return;

            if (!detector.GetActor().TryGetComponent<IArenaEntity>(out var entity)) return;

            // Two colliders on the same entity still add it only once.
            if (hitEntities.Contains(entity)) return;

            if (!ValidateTarget(entity)) return;

            hitEntities.Add(entity);
        }

        public override bool ValidateTarget(IArenaEntity entity)
        {
            // Rejects null, removed and non-Unit entities, then dead attackable ones; any entity
            // that is not an IArenaGameUnit ends in false.
            if (entity == null) return false;
            if (entity.IsRemoved) return false;
            if (entity.Tag != EntityTag.Unit) return false;

            if (entity is IArenaAttackableEntity attackableEntity)
            {
                if (attackableEntity.IsDead()) return false;
            }

            if (entity is IArenaGameUnit gameUnit)
            {
                // Units on a different team, or other units when both are on the Free team, count
                // as enemies. For example, two Free units are enemies, but the owner never is.
                if (gameUnit.Team != SpellOwner.Team || (gameUnit.Team == ArenaTeam.Free && gameUnit != SpellOwner))
                {
                    if (SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Enemy))
                    {
                        return true;
                    }
                }
                // The owner qualifies only through the Self flag, because the enemy test above
                // excludes it.
                if (gameUnit == spellOwner && SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Self))
                {
                    return true;
                }
                // The same non-Free team counts as ally, so Free-team units never treat each other
                // as allies.
                if (gameUnit.Team == SpellOwner.Team && gameUnit.Team != ArenaTeam.Free && SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Ally))
                {
                    return true;
                }
            }

            return false;
        }

        private void OnTimeFieldTriggerExit(Collider collider, IEntityColliderDetector collisionDetector)
        {
            // The collider is forgotten even when it has no valid entity, so a later re-entry is
            // processed again.
            hitCollider.Remove(collider);

            if (!collider.TryGetComponent<IEntityColliderDetector>(out var detector)) return;

            if (!detector.GetActor().TryGetComponent<IArenaEntity>(out var entity)) return;

            if (!ValidateTarget(entity)) return;

            hitEntities.Remove(entity);
        }

        public override void Interrupt()
        {
            // In Idle or Cooldown the interrupt is ignored, and base.Interrupt is not called.
            switch ((BaseSpellState)CurrentState)
            {
                case BaseSpellState.Idle:
                case BaseSpellState.Cooldown:
                    return;
                case BaseSpellState.Casting:
                    // If the cast frame has not fired yet, the cast is ended through FinishCast
                    // before the base interrupt runs.
                    if (!castFrameTriggered)
                    {
                        FinishCast();
                    }
                    break;
            }

            base.Interrupt();
        }
    }
}
