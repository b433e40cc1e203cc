/*
 * Pushes the target while the buff lasts. On add, it gives a knockable character knockback and
 * movement-lock statuses and stops its movement. Each refresh moves the target along the
 * horizontal part of the direction passed as additional data, and end removes both statuses.
 * isKnocked links the three, so refresh and end act only after a successful add.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [Serializable]
    public class KnockbackBuffEffect : ArenaBuffEffect
    {
        [SerializeField] private float speed;

        /// <summary>
        /// One shared modifier instance, so the exact object added is later removed.
        /// </summary>
        private static readonly CharacterStatusModifier KNOCKBACK_STATUS = new CharacterStatusModifier(CharacterStatusType.Knockback, true);

        private bool isKnocked;

        protected override void OnAdd(IArenaBuff buff)
        {
            // Once this instance has knocked, further adds do nothing, so statuses are not added
            // twice.
            if (isKnocked || buff.Target == null)
            {
                return;
            }

            if (buff.Target is IArenaCharacter character)
            {
                // A character with CanBeKnockBack false is left alone, and isKnocked stays false.
                if (!character.Statuses.GetStatusValue(CharacterStatusType.CanBeKnockBack))
                {
                    return;
                }

                character.AddStatusModifier(KNOCKBACK_STATUS);
                character.AddStatusModifier(Const.LOCK_MOVEMENT_STATUS);
            }

            // Targets that are not characters get no statuses, but they are still stopped and
            // later pushed.
            buff.Target.StopMovement();
            isKnocked = true;
        }

        protected override void OnRefresh(IArenaBuff buff)
        {
            if (!isKnocked || !(buff.AdditionalTakeBuffData is Vector3 direction))
            {
                return;
            }

            // The vertical part is dropped so the push stays horizontal. A zero or purely vertical
            // direction produces no move.
            direction.y = 0;
            if (direction.sqrMagnitude == 0)
            {
                return;
            }

            buff.Target.MoveDirection(direction.normalized, speed, false, 1f, true);
        }

        protected override void OnEnd(IArenaBuff buff)
        {
            if (!isKnocked)
            {
                return;
            }

            isKnocked = false;
            if (buff.Target is IArenaCharacter character)
            {
                character.RemoveStatusModifier(KNOCKBACK_STATUS);
                character.RemoveStatusModifier(Const.LOCK_MOVEMENT_STATUS);
            }
        }
    }
}
