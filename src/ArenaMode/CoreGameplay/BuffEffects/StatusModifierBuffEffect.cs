/*
 * Applies the configured status modifiers to a character on add, skipping any it resists, and
 * removes exactly that subset on end. appliedModifiers doubles as the flag: null means nothing is
 * applied, so a second add is ignored and an end without an add does nothing. Stun and movement
 * lock also interrupt the character at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [Serializable]
    public class StatusModifierBuffEffect : ArenaBuffEffect
    {
        [SerializeField] private CharacterStatusModifier[] statusModifiers;

        private List<CharacterStatusModifier> appliedModifiers;

        protected override void OnAdd(IArenaBuff buff)
        {
            if (appliedModifiers != null || !(buff.Target is IArenaCharacter character) || statusModifiers == null)
            {
                return;
            }

            // The list is kept even if every modifier is resisted and it ends up empty, so the
            // effect still counts as applied.
            appliedModifiers = new List<CharacterStatusModifier>();
            foreach (var modifier in statusModifiers)
            {
                if (IsImmune(character, modifier))
                {
                    continue;
                }

                appliedModifiers.Add(modifier);
            }

            character.AddStatusModifiers(appliedModifiers);
            foreach (var modifier in appliedModifiers)
            {
                // Only modifiers that set a status to true cause an interruption.
                if (!modifier.value)
                {
                    continue;
                }

                if (modifier.statusType == CharacterStatusType.Stun)
                {
                    // Stun cancels current actions as well as movement, while LockMovement only
                    // stops movement.
                    character.CancelCurrentActions();
                    character.StopMovement();
                }
                else if (modifier.statusType == CharacterStatusType.LockMovement)
                {
                    character.StopMovement();
                }
            }
        }

        protected override void OnEnd(IArenaBuff buff)
        {
            if (appliedModifiers == null || !(buff.Target is IArenaCharacter character))
            {
                return;
            }

            character.RemoveStatusModifiers(appliedModifiers);
            appliedModifiers = null;
        }

        private static bool IsImmune(IArenaCharacter character, CharacterStatusModifier modifier)
        {
            // Modifiers that set a status to false are never resisted.
            if (!modifier.value)
            {
                return false;
            }

            // Stun is resisted when CanBeStun is false, and knockback when CanBeKnockBack is
            // false. All other statuses always apply.
            switch (modifier.statusType)
            {
                case CharacterStatusType.Stun:
                    return !character.Statuses.GetStatusValue(CharacterStatusType.CanBeStun);
                case CharacterStatusType.Knockback:
                    return !character.Statuses.GetStatusValue(CharacterStatusType.CanBeKnockBack);
                default:
                    return false;
            }
        }
    }
}
