/*
 * Adds the configured stat modifiers to a character once on add and, with addPerStack, once more
 * per stack. appliedCount counts the copies on the character, so reset trims them toward the stack
 * count and end removes them all.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [Serializable]
    public class StatBonusBuffEffect : ArenaBuffEffect
    {
        [SerializeField] private CharacterStatModifier[] statModifiers;
        [SerializeField] private bool addPerStack = true;

        private int appliedCount;

        protected override void OnAdd(IArenaBuff buff)
        {
            if (appliedCount == 0)
            {
                Apply(buff);
            }
        }

        protected override void OnStack(IArenaBuff buff)
        {
            // Applies only while there are fewer copies than stacks, so repeated OnStack calls at
            // the same count add nothing.
            if (addPerStack && appliedCount < buff.StackCount)
            {
                Apply(buff);
            }
        }

        protected override void OnReset(IArenaBuff buff)
        {
            // Trims to the stack count but never below one: 4 copies with 2 stacks removes 2.
            while (appliedCount > Mathf.Max(1, buff.StackCount))
            {
                Unapply(buff);
            }
        }

        protected override void OnEnd(IArenaBuff buff)
        {
            while (appliedCount > 0)
            {
                Unapply(buff);
            }
        }

        private void Apply(IArenaBuff buff)
        {
            if (statModifiers == null || !(buff.Target is IArenaCharacter character))
            {
                return;
            }

            // The whole array is added as one set, and each Apply or Unapply moves appliedCount by
            // one.
            character.AddStatModifiers(statModifiers);
            appliedCount++;
        }

        private void Unapply(IArenaBuff buff)
        {
            appliedCount--;
            if (buff.Target is IArenaCharacter character)
            {
                character.RemoveStatModifiers(statModifiers);
            }
        }
    }
}
