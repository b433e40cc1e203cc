/*
 * A melee attack that strikes every target in its arc and also launches a slash projectile
 * carrying the swing's hit set, so the slash damages only entities the swing did not hit. Each
 * live slash's set is kept in slashHitEntities, grows as the slash hits, and is dropped when the
 * slash dies or meets a prop that blocks bullets. When the owner is a LyHero, damage includes its
 * skill 3 bonus.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LyMeleeAttackSpell : MeleeAttackSpell
    {
        protected ScriptableLyMeleeAttackSpell lyMeleeSpellData;

        private readonly Dictionary<IArenaProjectile, HashSet<IArenaEntity>> slashHitEntities =
            new Dictionary<IArenaProjectile, HashSet<IArenaEntity>>();

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            // This is null when the data is not a ScriptableLyMeleeAttackSpell, and LaunchSlash
            // then does nothing.
            lyMeleeSpellData = spellData as ScriptableLyMeleeAttackSpell;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            lyMeleeSpellData = spellData as ScriptableLyMeleeAttackSpell;
        }

        protected override float CalculateAttackDamage()
        {
            // An owner that is null or not a LyHero adds 0.
            return base.CalculateAttackDamage() + ((SpellOwner as LyHero)?.GetSkill3BonusAttackDamage() ?? 0);
        }

        protected override void TriggerCast()
        {
            var damage = CalculateAttackDamage();
            // Only targets that HitTarget reports as hit are recorded, so a target it rejected can
            // still be struck by the slash.
            var hitEntities = new HashSet<IArenaEntity>();
            foreach (var entity in FindTargetsInArc())
            {
                if (HitTarget(entity, damage))
                {
                    hitEntities.Add(entity);
                }
            }

            LaunchSlash(hitEntities);
        }

        protected virtual void LaunchSlash(HashSet<IArenaEntity> alreadyHitEntities)
        {
            if (lyMeleeSpellData == null || string.IsNullOrEmpty(lyMeleeSpellData.slashProjectileId))
            {
                return;
            }

            var projectileData = AContentProvider.Instance.GetProjectileData(lyMeleeSpellData.slashProjectileId);
            if (projectileData == null)
            {
                return;
            }

            // The slash starts at the owner's position plus an offset derived from the chosen
            // direction and slashPositionOffset, and it faces that direction.
            var position = SpellOwner.Transform.Position + GetProjectileOffsetPosition(selectedDirection, lyMeleeSpellData.slashPositionOffset);
            var rotation = Quaternion.LookRotation(selectedDirection, Vector3.up);
            var projectile = LaunchProjectile(projectileData, position, rotation, lyMeleeSpellData.slashLifeTime, lyMeleeSpellData.slashSpeed, OnSlashDie, OnSlashTriggerHit);
            if (projectile != null)
            {
                // The swing's set is stored by reference and keeps growing as the slash lands
                // hits.
                slashHitEntities.Add(projectile, alreadyHitEntities);
            }
        }

        private void OnSlashDie(IArenaProjectile projectile)
        {
            // Unsubscribing both handlers stops later events from this projectile from reaching
            // the spell.
            projectile.onDie -= OnSlashDie;
            projectile.EntityCollider.ColliderDetector.onTriggerEnter -= OnSlashTriggerHit;
            slashHitEntities.Remove(projectile);
        }

        private void OnSlashTriggerHit(Collider collider, IEntityColliderDetector collisionDetector)
        {
            // Hits from projectiles not tracked here, such as slashes that already ended, are
            // ignored.
            if (!TryGetProjectileHit(collider, collisionDetector, out var hitEntity, out var projectile) ||
                !slashHitEntities.TryGetValue(projectile, out var hitEntities))
            {
                return;
            }

            // Damage is recalculated for each slash hit, so any change to the bonus since the
            // swing applies.
            if (!hitEntities.Contains(hitEntity) && ValidateTarget(hitEntity) && HitTarget(hitEntity, CalculateAttackDamage()))
            {
                hitEntities.Add(hitEntity);
            }

            // A blocking prop ends the slash whether or not it took damage.
            if (hitEntity is IStaticMapProp staticMapProp && staticMapProp.PreventBulletGoThrough)
            {
                slashHitEntities.Remove(projectile);
                projectile.SetRemoved();
            }
        }
    }
}
