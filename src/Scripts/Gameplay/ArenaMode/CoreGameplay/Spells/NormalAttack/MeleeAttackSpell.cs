/*
 * Melee basic attack. It rotates through its cast animations and, at the trigger frame, damages
 * each valid entity inside a cone in front of the owner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class MeleeAttackSpell : BaseNormalAttackSpell
    {
        protected IMeleeAttackSpellData meleeSpellData;
        protected int castAnimationIndex;

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            meleeSpellData = spellData as IMeleeAttackSpellData;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            meleeSpellData = spellData as IMeleeAttackSpellData;
        }

        protected override void PlayCastAnimation()
        {
            var additionalAnimations = meleeSpellData?.AdditionalCastAnimations;
            if (additionalAnimations == null || additionalAnimations.Length == 0)
            {
                base.PlayCastAnimation();
                return;
            }

            // Cycles through the base animation and then each extra one. With two extras, calls
            // use indices 0, 1, 2, 0, where 0 is SpellData.CastAnimation.
            var index = castAnimationIndex % (additionalAnimations.Length + 1);
            castAnimationIndex++;
            var animation = index == 0 ? SpellData.CastAnimation : additionalAnimations[index - 1];
            if (!string.IsNullOrEmpty(animation))
            {
                SpellOwner.TriggerAnimator(animation);
            }
        }

        protected override void TriggerCast()
        {
            base.TriggerCast();
            // Damage is computed once and shared by every target of the swing.
            var damage = CalculateAttackDamage();
            foreach (var entity in FindTargetsInArc())
            {
                HitTarget(entity, damage);
            }
        }

        protected virtual List<IArenaEntity> FindTargetsInArc()
        {
            if (meleeSpellData == null)
            {
                return new List<IArenaEntity>();
            }

            // The radius is divided by 1000 and the full arc angle is halved for the cone.
            // Duplicates are removed and the owner is excluded, so each entity is hit at most once
            // per swing.
            return OverlapsCone(SpellOwner.Transform.Position, meleeSpellData.AoeRadius / 1000f, selectedDirection,
                    meleeSpellData.AoeAngle / 2f)
                .Distinct()
                .Where(entity => entity != SpellOwner && ValidateTarget(entity))
                .ToList();
        }

        protected virtual bool HitTarget(IArenaEntity entity, float damage)
        {
            // Entities that are not attackable, or that currently refuse damage, are skipped
            // without VFX, and false is returned.
            if (!(entity is IArenaAttackableEntity attackableEntity) || !attackableEntity.CanTakeDamage())
            {
                return false;
            }

            ApplyDamage(damage, entity);
            ShowVfx(meleeSpellData?.HitVfxId, entity.Transform.Position, Quaternion.identity);
            return true;
        }
    }
}
