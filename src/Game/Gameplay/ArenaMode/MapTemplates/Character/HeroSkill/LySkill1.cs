/*
 * Hero spell that throws a sword projectile and pulls it back while channeling. Casting turns the
 * owner along the aim and launches the sword, which damages each entity it touches once per throw.
 * When the sword ends its flight, ChannelingUpdate draws it back over swordGoBackDuration
 * milliseconds and finishes the channel, which removes the sword. If the sword dies first, the
 * next update finishes the channel.
 */
using System.Collections.Generic;
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LySkill1 : HeroActiveSpell
    {
        protected LySkill1Data lySkill1Data;
        protected LySwordProjectile sword;

        private readonly List<IArenaEntity> hitEntities = new List<IArenaEntity>();
        private bool isSwordTurningBack;
        private int swordGoBackTime;

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            // The typed copy is taken before the base call; ApplySyncSpellData refreshes it after
            // a sync replaces spellData.
            lySkill1Data = spellData as LySkill1Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            lySkill1Data = spellData as LySkill1Data;
        }

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            // With no aim input, the spell targets the nearest entity or, if there is none, the
            // owner's facing direction.
            if (inputDirection.sqrMagnitude == 0)
            {
                inputTarget = FindNearestEntity();
                inputDirection = inputTarget == null
                    ? SpellOwner.Transform.FaceDirection
                    : inputTarget.Transform.Position - SpellOwner.Transform.Position;
            }

            selectedDirection = inputDirection;
        }

        protected override void ChangeToCasting()
        {
            // Reset so that a throw never starts in return mode left over from the previous cast.
            isSwordTurningBack = false;
            SpellOwner.SetRotation(selectedDirection.ConvertDirectionToQuaternionOXZ());
            base.ChangeToCasting();
        }

        protected override void TriggerCast()
        {
            base.TriggerCast();
            LaunchSword(selectedDirection.normalized);
        }

        private void LaunchSword(Vector3 direction)
        {
            var position = SpellOwner.Transform.Position + GetProjectileOffsetPosition(direction, lySkill1Data.swordPositionOffset);
            var rotation = direction.ConvertDirectionToQuaternionOXZ();

            var projectileData = AContentProvider.Instance.GetProjectileData(lySkill1Data.swordProjectileId);
            var projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(projectileData.EntityLogicController, position, rotation);
            if (projectile == null)
            {
                return;
            }

            // The hit list resets for each throw. Callbacks are attached before the projectile is
            // initialized and activated, so its first trigger or death events reach this spell.
            hitEntities.Clear();
            projectile.LoadProjectileData(projectileData);
            projectile.onDie += OnProjectileDie;
            projectile.EntityCollider.ColliderDetector.onTriggerEnter += OnSwordTriggerHit;
            projectile.Initialize(position, rotation);
            projectile.SetCurrentLifeTime(lySkill1Data.swordFlyLifeTime);
            projectile.SetCurrentSpeed(lySkill1Data.swordFlySpeed);
            sword = projectile as LySwordProjectile;
            if (sword != null)
            {
                sword.onFinishJourney = OnSwordFinishJourney;
            }

            AGameController.Instance.AddEntityToManager(projectile);
            projectile.SetActivated(true);
        }

        private void OnSwordFinishJourney()
        {
            isSwordTurningBack = true;
            swordGoBackTime = 0;
            sword.TurnBackToHand();
        }

        protected override void ChannelingUpdate(float delta)
        {
            if (sword == null)
            {
                FinishChannel();
                return;
            }

            if (isSwordTurningBack)
            {
                UpdateSwordGoBack(delta);
            }
        }

        private void UpdateSwordGoBack(float delta)
        {
            // Elapsed time is kept in whole milliseconds and capped at the duration. Example: 400
            // ms at 60 fps adds 16 per frame, so t reaches 1 after 25 frames. Each frame closes a
            // growing share of the remaining gap, and t = 1 lands the sword on the owner.
            swordGoBackTime = (int)Mathf.Min(swordGoBackTime + delta * 1000, lySkill1Data.swordGoBackDuration);
            var t = lySkill1Data.swordGoBackDuration <= 0 ? 1f : (float)swordGoBackTime / lySkill1Data.swordGoBackDuration;
            sword.SetPosition(Vector3.Lerp(sword.Transform.Position, SpellOwner.Transform.Position, t));
            if (t >= 1f)
            {
                FinishChannel();
            }
        }

        protected override void FinishChannel()
        {
            // The sword is removed here and the reference dropped before the base handling, so
            // later updates do not touch it.
            isSwordTurningBack = false;
            if (sword != null)
            {
                sword.SetRemoved();
                sword = null;
            }

            base.FinishChannel();
        }

        private void OnSwordTriggerHit(Collider collider, IEntityColliderDetector collisionDetector)
        {
            if (!collider.TryGetComponent<IEntityColliderDetector>(out var detector))
            {
                return;
            }

            if (!detector.GetActor().TryGetComponent<IArenaEntity>(out var entity))
            {
                return;
            }

            // Each entity is damaged at most once per throw, and only if ValidateTarget accepts
            // it.
            if (hitEntities.Contains(entity) || !ValidateTarget(entity))
            {
                return;
            }

            hitEntities.Add(entity);
            // Example: FlatDamage 100, ATK 200 and DamageScale 50 give 100 + 200 × 0.5 = 200.
            var damage = SpellData.FlatDamage + SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) * (SpellData.DamageScale / 100f);
            ApplyDamage(damage, entity);
        }

        private void OnProjectileDie(IArenaProjectile projectile)
        {
            // Reference comparison; clearing sword lets ChannelingUpdate finish the channel on its
            // next call.
            if ((IArenaProjectile)sword == projectile)
            {
                sword = null;
            }
        }
    }
}
