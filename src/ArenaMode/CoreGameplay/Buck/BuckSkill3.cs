/*
 * Throws a fan of knife projectiles at the cast frame. Aim follows the input or, with no input,
 * the nearest entity found, falling back to the owner's facing. LaunchKnives calls CreateKnife
 * once per knife; CreateKnife spreads the knives with CalculateRecoil, spawns and registers each
 * projectile, and subscribes to its death and trigger events. knifeExecuteDatas holds each live
 * knife with its execute data until OnProjectileDie removes it. A trigger hit passes
 * ValidateTarget and reaches ApplyEffect, which damages attackable entities or stops the knife on
 * props that block bullets.
 */
using System.Collections.Generic;
using Helper.Math;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BuckSkill3 : HeroActiveSpell
    {
        #region Server variables
        protected BuckSkill3Data buckSkill3Data;
        #endregion
        
        /// <summary>
        /// Keyed by live knife; an entry is added after a successful spawn and removed when that
        /// knife dies.
        /// </summary>
        protected Dictionary<IArenaProjectile, SpellExecuteData> knifeExecuteDatas =
            new Dictionary<IArenaProjectile, SpellExecuteData>();
        #region Server methods
        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            if (inputDirection.sqrMagnitude == 0)
            {
                // With no input the spell aims at the entity FindNearestEntity returns.
                inputTarget = FindNearestEntity();
                if (inputTarget == null)
                {
                    inputDirection = SpellOwner.Transform.FaceDirection;
                }
                else
                {
                    // Only the normalized flat direction toward the target is kept, not the target
                    // itself.
                    inputDirection = (inputTarget.Transform.Position - SpellOwner.Transform.Position).normalized;
                }
            }
            
            selectedDirection = inputDirection;
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            buckSkill3Data = spellData as BuckSkill3Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            buckSkill3Data = spellData as BuckSkill3Data;
        }

        protected override void ChangeToCasting()
        {
            SpellOwner.SetRotation(MathHelper.ConvertDirectionToQuaternionOXZ(selectedDirection));
            base.ChangeToCasting();
        }

        protected override void TriggerCast()
        {
            // Knives spawn at the cast frame, before the base TriggerCast runs.
            LaunchKnives();
            base.TriggerCast();
        }

        void LaunchKnives()
        {
            Vector3 direction = selectedDirection;
            // Every knife starts from the same aim; CreateKnife adds the spread from its index.
            for (int i = 0; i < buckSkill3Data.numberOfKnives; i++)
            {
                CreateKnife(i, new SpellExecuteData{selectedDirection =  direction});
            }
        }

        void CreateKnife(int index, SpellExecuteData spellExecuteData)
        {
            // Rotates the aim around the vertical axis by this knife's spread angle.
            Vector3 direction = Quaternion.AngleAxis(CalculateRecoil(index), Vector3.up) * spellExecuteData.selectedDirection;
            // The spawn point is shifted from the owner along the knife's own direction by
            // knifePositionOffset.
            Vector3 projectileOffsetPosition = GetProjectileOffsetPosition(direction, buckSkill3Data.knifePositionOffset);
            Vector3 position = SpellOwner.Transform.Position + projectileOffsetPosition;
            Quaternion rotation = MathHelper.ConvertDirectionToQuaternionOXZ(direction);
            IProjectileData projectileData = AContentProvider.Instance
                .GetProjectileData(buckSkill3Data.knifeId);

            IArenaProjectile projectile = ArenaServiceLocator.GetService<IEntityCreator>()
                .CreateProjectile(projectileData.EntityLogicController, position, rotation);

            // A failed spawn is skipped, so that knife is neither set up nor tracked.
            if (projectile == null)
                return;

            projectile.LoadProjectileData(projectileData);
            // Death and hit handlers are attached before the knife is initialized and activated.
            projectile.onDie += OnProjectileDie;
            projectile.EntityCollider.ColliderDetector.onTriggerEnter += OnProjectileTriggerHit;
            projectile.Initialize(position, rotation);
            projectile.SetCurrentLifeTime(buckSkill3Data.knifeLifetime);
            projectile.SetCurrentSpeed(buckSkill3Data.knifeSpeed);

            // The knife is handed to the game controller's manager, then activated, then recorded.
            AGameController.Instance.AddEntityToManager(projectile);
            projectile.SetActivated(true);
            knifeExecuteDatas.Add(projectile, spellExecuteData);
        }

        void OnProjectileDie(IArenaProjectile projectile)
        {
            knifeExecuteDatas.Remove(projectile);
        }

        void OnProjectileTriggerHit(Collider collider, IEntityColliderDetector collisionDetector)
        {
            // A hit resolves the collider to its detector, then the detector's actor to an arena
            // entity; anything missing either is ignored.
            if(!collider.TryGetComponent(out IEntityColliderDetector entityColliderDetector))
                return;
            
            if(!entityColliderDetector.GetActor().TryGetComponent(out IArenaEntity hitEntity))
                return;
            
            if(!ValidateTarget(hitEntity))
                return;
            
            // The knife is found from the actor of the detector that raised the event, not from
            // the hit collider.
            collisionDetector.GetActor().TryGetComponent(out IArenaProjectile projectile);
            
            ApplyEffect(hitEntity, projectile);
        }

        void ApplyEffect(IArenaEntity entity, IArenaProjectile projectile)
        {
            IArenaAttackableEntity attackableEntity = entity as IArenaAttackableEntity;

            // A target that can take damage removes the knife after the damage and plays the hit
            // effect at the knife's position.
            if (attackableEntity != null && attackableEntity.CanTakeDamage())
            {
                float damage = SpellData.FlatDamage +
                               SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) *
                               (SpellData.DamageScale / 100f);

                ApplyDamage(damage, entity);
                projectile.SetRemoved();
                ShowHitVfx(projectile.Transform.Position);
                return;
            }

            IStaticMapProp staticMapProp = entity as IStaticMapProp;
            // Props that block bullets stop the knife without damage; other non-attackable
            // entities leave it flying.
            if (staticMapProp != null && staticMapProp.PreventBulletGoThrough)
            {
                projectile.SetRemoved();
                ShowHitVfx(projectile.Transform.Position);
            }
        }

        void ShowHitVfx(Vector3 position)
        {
            RaiseShowVfx(new ShowVfxData(buckSkill3Data.knifeHitVfxId,
                position, Quaternion.identity));
        }
        
        protected float CalculateRecoil(int index)
        {
            // Spreads the knives evenly over recoil degrees centred on the aim: 3 knives with
            // recoil 30 get -15, 0 and 15, and a single knife flies straight.
            return buckSkill3Data.numberOfKnives == 1 ? 0 : index * buckSkill3Data.recoil / (buckSkill3Data.numberOfKnives - 1) -
                   buckSkill3Data.recoil / 2;
        }

        public override bool ValidateTarget(IArenaEntity entity)
        {
            if (entity == null)
                return false;
            // Static map props are always accepted, so ApplyEffect can decide whether they block
            // the knife.
            if (entity as IStaticMapProp != null)
                return true;
            return base.ValidateTarget(entity);
        }
        #endregion
        #region Common methods
        public override void Interrupt()
        {
            switch ((BaseSpellState)currentState)
            {
                case BaseSpellState.Idle:
                case BaseSpellState.Cooldown:
                    return;
                case BaseSpellState.Casting:
                    // If interrupted before the cast frame, FinishCast is called first; in every
                    // state but Idle and Cooldown, base.Interrupt then runs.
                    if (!castFrameTriggered)
                    {
                        FinishCast();
                    }

                    break;
            }

            base.Interrupt();
        }
        #endregion
    }
}
