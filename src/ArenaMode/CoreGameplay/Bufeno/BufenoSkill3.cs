/*
 * Accelerating charge that damages what it runs into. Entering the channel moves the owner to the
 * dash layer, resets the speed scale and subscribes to the owner's trigger-enter events. Each
 * channel update raises the scale toward its cap and moves the owner along its facing. Hitting a
 * non-walkable static prop knocks the owner back and ends the channel, while valid targets take
 * damage. FinishChannel restores the "Character" layer and unsubscribes, so those steps must stay
 * paired with ChangeToChanneling.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BufenoSkill3 : HeroActiveSpell
    {
        protected BufenoSkill3Data bufenoSkill3Data;
        /// <summary>
        /// Speed multiplier in thousandths of base move speed, restarted at 0 on every charge.
        /// </summary>
        private int currentSpeedScale;

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            bufenoSkill3Data = spellData as BufenoSkill3Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            bufenoSkill3Data = spellData as BufenoSkill3Data;
        }

        protected override void FinishCast()
        {
            CheckAndUnlockCastMovement();
            CheckAndUnlockCastRotation();
            ChangeState((int)FoxSkillState.ThirdIdle);
        }

        protected override void ChangeToChanneling()
        {
            SpellOwner.SetObjectLayer(bufenoSkill3Data.dashingLayer.LayerIndex);
            currentSpeedScale = 0;
            base.ChangeToChanneling();
            // Subscribed after the base channel setup and removed in FinishChannel; without that
            // removal, hits would keep counting after the charge.
            SpellOwner.EntityCollider.ColliderDetector.onTriggerEnter += OnTriggerHit;
        }

        protected override void ChannelingUpdate(float delta)
        {
            base.ChannelingUpdate(delta);
            // Grows by speedAccelerate × delta × 1000 and is truncated to int; e.g.
            // speedAccelerate 2 and delta 0.016 add 32 a frame until maxSpeedScale is reached.
            currentSpeedScale = (int)Mathf.Min(currentSpeedScale + bufenoSkill3Data.speedAccelerate * delta * 1000, bufenoSkill3Data.maxSpeedScale);
            // E.g. a base move speed of 6 and a scale of 500 give a speed of 3.
            var currentMoveSpeed = SpellOwner.Stats.GetStatBaseValue(CharacterStatType.MoveSpeed) * currentSpeedScale / 1000f;
            SpellOwner.Transform.MoveDirection(SpellOwner.Transform.FaceDirection, currentMoveSpeed);
        }

        protected override void FinishChannel()
        {
            SpellOwner.SetObjectLayer(LayerMask.NameToLayer("Character"));
            SpellOwner.EntityCollider.ColliderDetector.onTriggerEnter -= OnTriggerHit;
            base.FinishChannel();
        }

        private void OnTriggerHit(Collider collider, IEntityColliderDetector collisionDetector)
        {
            // Check target
            if (!collider.TryGetComponent<IEntityColliderDetector>(out var entityColliderDetector))
            {
                return;
            }

            if (!entityColliderDetector.GetActor().TryGetComponent<IArenaEntity>(out var arenaEntity))
            {
                return;
            }

            // A wall stops the charge: the owner is pushed directly away from the prop and the
            // channel ends.
            if (arenaEntity is IStaticMapProp { Walkable: false })
            {
                RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, SpellOwner, bufenoSkill3Data.selfKnockbackBuffId,
                    Vector3.Normalize(SpellOwner.Transform.Position - arenaEntity.Transform.Position)));
                FinishChannel();
                return;
            }

            if (!ValidateTarget(arenaEntity))
            {
                return;
            }

            // Targets are not tracked between hits, so each trigger-enter on a valid target deals
            // damage again.
            ApplyEffect(arenaEntity);
        }

        private void ApplyEffect(IArenaEntity entity)
        {
            // E.g. flat 50, ATK 200 and scale 150 give 50 + 200 × 1.5 = 350.
            var damage = SpellData.FlatDamage + SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) * (SpellData.DamageScale / 100f);
            ApplyDamage(damage, entity);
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
                        FinishCast();
                    }

                    break;
                case (int)BaseSpellState.Channeling:
                    FinishChannel();
                    break;
            }

            base.Interrupt();
            // Runs after base.Interrupt in every state except idle and cooldown, so this call sets
            // the final state.
            ChangeState((int)FoxSkillState.FourthIdle);
        }
    }
}
