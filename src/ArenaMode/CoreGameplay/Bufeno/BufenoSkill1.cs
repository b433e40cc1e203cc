/*
 * Strikes a rectangle in front of the owner at the cast frame, damaging and buffing each valid
 * entity inside it. Aim comes from the input or, with no input, from the nearest entity, falling
 * back to the owner's facing. The owner turns to that aim when casting starts.
 */
using System.Collections.Generic;
using System.Linq;
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BufenoSkill1 : HeroActiveSpell
    {
        #region Server variables
        protected BufenoSkill1Data bufenoSkill1Data;
        #endregion

        #region Server methods
        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            if (inputDirection.sqrMagnitude == 0)
            {
                // With no input the aim points toward the nearest entity, or along the owner's
                // facing when none is found.
                inputTarget = FindNearestEntity();
                if (inputTarget == null)
                {
                    inputDirection = SpellOwner.Transform.FaceDirection;
                }
                else
                {
                    inputDirection = (inputTarget.Transform.Position - SpellOwner.Transform.Position).normalized;
                }
            }
            
            selectedDirection = inputDirection;
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            bufenoSkill1Data = spellData as BufenoSkill1Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            bufenoSkill1Data = spellData as BufenoSkill1Data;
        }

        protected override void ChangeToCasting()
        {
            SpellOwner.SetRotation(MathHelper.ConvertDirectionToQuaternionOXZ(selectedDirection));
            base.ChangeToCasting();
        }

        protected override void TriggerCast()
        {
            // Damage is applied before the effect is shown and before the base TriggerCast runs.
            ApplyAoe(SpellOwner.Transform.Position, selectedDirection);
            ShowAoeVfx(SpellOwner.Transform.Position, selectedDirection);
            base.TriggerCast();
        }
        
        void ShowAoeVfx(Vector3 position, Vector3 selectedDirection)
        {
            RaiseShowVfx(new ShowVfxData(bufenoSkill1Data.aoeVfxId, position,
                MathHelper.ConvertDirectionToQuaternionOXZ(selectedDirection)));
        }
        
        void ApplyAoe(Vector3 position, Vector3 direction)
        {
            // The rectangle's centre is pushed ahead of the owner along the aim by aoeOffset and
            // turned to face that aim.
            var projectileOffsetPosition = GetProjectileOffsetPosition(direction, bufenoSkill1Data.aoeOffset);
            IEnumerable<IArenaEntity> overlapEntities = OverlapsRect(position + projectileOffsetPosition, 
                direction, 
                bufenoSkill1Data.aoeSize); 
            
            // With no overlap result there is nothing to hit.
            if(overlapEntities == null)
                return;

            List<IArenaEntity> validTargets = overlapEntities
                .Where(entity => ValidateTarget(entity))
                .ToList();

            // Computed once for every target: FlatDamage 50, ATK 100 and DamageScale 120 give 50 +
            // 100 * 1.2 = 170.
            float damage = SpellData.FlatDamage + 
                           SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) * (SpellData.DamageScale / 100f);
            
            foreach(IArenaEntity entity in validTargets)
            {
                ApplyDamage(damage, entity);
                // Each hit target also gets the spell's buff.
                RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, entity,
                    bufenoSkill1Data.buffEffectId));
            }
        }
        #endregion

        #region Common methods
        public override void Interrupt()
        {
            switch ((BaseSpellState) currentState)
            {
                case BaseSpellState.Idle:
                case BaseSpellState.Cooldown:
                    return;
                case BaseSpellState.Casting:
                    // Before the cast frame the cast is wound up with FinishCast; base.Interrupt
                    // then runs in every state but Idle and Cooldown.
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
