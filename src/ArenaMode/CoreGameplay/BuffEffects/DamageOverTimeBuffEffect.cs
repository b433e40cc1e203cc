/*
 * On each tick, builds damage from a flat amount plus a percentage of the source's ATK, optionally
 * multiplied by the stack count. The result goes through the damage calculator and is posted as an
 * EntityTakeDamage event instead of being applied directly.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [Serializable]
    public class DamageOverTimeBuffEffect : ArenaBuffEffect
    {
        [SerializeField] private float flatDamage;
        [SerializeField] private float sourceAtkScale;
        [SerializeField] private bool multiplyByStack = true;

        protected override void OnTick(IArenaBuff buff)
        {
            // Skips targets that cannot be attacked and targets that are already dead.
            if (!(buff.Target is IArenaAttackableEntity attackableEntity) || attackableEntity.IsDead())
            {
                return;
            }

            var sourceCharacter = buff.Source as IArenaCharacter;
            var damage = flatDamage;
            if (sourceCharacter != null)
            {
                // sourceAtkScale is a percentage: flat 10, ATK 200 and scale 50 give 10 + 100 =
                // 110. A source that is not a character adds nothing.
                damage += sourceCharacter.Stats.GetStatTotal(CharacterStatType.ATK) * (sourceAtkScale / 100f);
            }

            if (multiplyByStack)
            {
                // A stack count below 1 counts as 1, so 110 at 3 stacks becomes 330.
                damage *= Mathf.Max(1, buff.StackCount);
            }

            var output = new ArenaDamageCalculator(sourceCharacter).CalculateDamage(damage, attackableEntity, false);
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeDamage,
                new TakeDamageData(buff.Source, buff.Target, output.damage, output.isCriticalHit, output.isMissed));
        }
    }
}
