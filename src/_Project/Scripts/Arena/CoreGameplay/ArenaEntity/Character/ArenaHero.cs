/*
 * Turns movement, attack and facing requests into motion and rotation for a hero character, and
 * equips it with a weapon. The Set and Face methods only record intent in fields, and Refresh
 * applies that intent on each tick, moving the hero first and then rotating it. InitializeHero
 * stores the weapon data before calling InitializeCharacter, so GetNormalAttackSpellID and
 * GetActiveSpellIDs already include the weapon whenever they run. On each tick the rotation
 * follows one direction, chosen in this order: the attack direction, then a target entity, then a
 * timed facing direction, then the movement direction.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaHero : ArenaCharacter, IArenaHero
    {
        public IEquipment EquippedWeapon { get; protected set; }
        public IEquipmentData EquippedWeaponData { get; protected set; }

        private bool isMoving;
        private Vector3 movingDirection;
        private bool isAttacking;
        private Vector3 attackingDirection;
        private float facingRemainTime;
        private Vector3 facingDirection;
        private IArenaEntity facingEntity;

        public virtual void InitializeHero(IEquipmentData equippedWeaponData, IArenaCharacterData characterData, int skinId)
        {
            EquippedWeaponData = equippedWeaponData;
            InitializeCharacter(characterData, skinId);
            EquipWeapon();
        }

        /// <summary>
        /// This is async void, so InitializeHero returns before the weapon is attached and cannot
        /// await it. The weapon is created and parented at once, but AttachToActor waits for
        /// graphicLoading. If there is no weapon data, EquippedWeapon keeps its previous value.
        /// </summary>
        private async void EquipWeapon()
        {
            if (EquippedWeaponData == null)
            {
                return;
            }

            var equipmentCreator = ArenaServiceLocator.GetService<IEquipmentCreator>();
            EquippedWeapon = equipmentCreator.CreateEquipment(EquippedWeaponData.EquipmentController, Transform.Position, Transform.Rotation);
            EquippedWeapon.GetContainer().transform.SetParent(transform);
            EquippedWeapon.LoadData(EquippedWeaponData);

            await graphicLoading;
            EquippedWeapon.AttachToActor(this);
        }

        protected override string GetNormalAttackSpellID()
        {
            if (EquippedWeaponData != null && EquippedWeaponData.HasOverrideNormalAttackSpell)
            {
                return EquippedWeaponData.OverrideNormalAttackID;
            }

            return base.GetNormalAttackSpellID();
        }

        protected override IEnumerable<string> GetActiveSpellIDs()
        {
            var spellIds = base.GetActiveSpellIDs();
            // Weapon spells are appended after the base ones, and Concat keeps any duplicates.
            return EquippedWeaponData != null ? spellIds.Concat(EquippedWeaponData.AdditionalSpells) : spellIds;
        }

        public void SetMoving(Vector3 direction)
        {
            // Flattening keeps movement on the horizontal plane. An input such as (0,5,0) becomes
            // zero and clears isMoving without calling StopMovement, unlike SetStopMoving.
            direction.y = 0;
            movingDirection = direction;
            isMoving = direction.sqrMagnitude > 0;
        }

        public void SetStopMoving()
        {
            isMoving = false;
            StopMovement();
        }

        public void SetAttacking(Vector3 direction)
        {
            direction.y = 0;
            // isAttacking is set even for a zero direction. UpdateFacing then skips the attack
            // branch and falls through to the next choice.
            isAttacking = true;
            attackingDirection = direction;
        }

        public void SetStopAttacking()
        {
            isAttacking = false;
        }

        public void FaceToDirectionForAWhile(Vector3 direction, float time)
        {
            direction.y = 0;
            // A zero direction leaves any current facing request untouched.
            if (direction.sqrMagnitude == 0)
            {
                return;
            }

            facingEntity = null;
            facingDirection = direction;
            facingRemainTime = time;
        }

        public void FaceToEntityForAWhile(IArenaEntity entity, float time)
        {
            // facingDirection is not cleared here. If the entity is removed while time remains,
            // UpdateFacing falls back to the older facingDirection until the timer ends.
            facingEntity = entity;
            facingRemainTime = time;
        }

        public void StopFacingDirection()
        {
            facingEntity = null;
            facingRemainTime = 0;
        }

        protected override void OnAttackExecuted(Vector3 direction, IArenaEntity target)
        {
            if (target != null)
            {
                FaceToEntityForAWhile(target, Const.ATTACK_SOFT_LOCK_ROTATION_TIME);
            }
            else
            {
                FaceToDirectionForAWhile(direction, Const.ATTACK_SOFT_LOCK_ROTATION_TIME);
            }
        }

        public override void Refresh(float delta)
        {
            base.Refresh(delta);
            UpdateMovement();
            UpdateFacing(delta);
        }

        private void UpdateMovement()
        {
            if (!isMoving)
            {
                return;
            }

            // isMoving stays true, so movement resumes on its own once CanMove allows it, without
            // new input.
            if (!CanMove())
            {
                StopMovement();
                return;
            }

            MoveDirection(movingDirection);
        }

        private void UpdateFacing(float delta)
        {
            // Clamping makes the timer reach exactly 0, so the equality check below works. For
            // example, 0.3 minus 0.5 gives 0, not -0.2.
            facingRemainTime = Mathf.Max(0, facingRemainTime - delta);
            if (facingEntity != null && (facingEntity.IsRemoved || facingRemainTime == 0))
            {
                facingEntity = null;
            }

            Vector3 lookDirection;
            if (isAttacking && attackingDirection.sqrMagnitude > 0)
            {
                lookDirection = attackingDirection;
            }
            else if (facingEntity != null)
            {
                // The direction is recomputed on every tick, so the hero keeps turning toward a
                // target that moves.
                lookDirection = facingEntity.Transform.Position - Transform.Position;
            }
            else if (facingRemainTime > 0)
            {
                lookDirection = facingDirection;
            }
            else if (isMoving)
            {
                lookDirection = movingDirection;
            }
            else
            {
                return;
            }

            lookDirection.y = 0;
            // LookRotation needs a non-zero vector. A target directly above the hero, or at the
            // same point, flattens to zero and leaves the rotation unchanged.
            if (lookDirection.sqrMagnitude > 0)
            {
                Rotate(Quaternion.LookRotation(lookDirection));
            }
        }
    }
}
