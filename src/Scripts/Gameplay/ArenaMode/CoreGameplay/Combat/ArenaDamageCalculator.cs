/*
 * Turns raw damage into the final hit for one attacker against one target. The steps are a
 * possible evade, then a crit roll from the attacker's stats, then the target's own reduction,
 * with the result clamped at zero. It also works out life steal from the damage dealt, using the
 * attacker's LifeSteal stat.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaDamageCalculator : IDamageCalculator
    {
        private readonly IArenaCharacter attacker;

        public ArenaDamageCalculator(IArenaCharacter attacker)
        {
            this.attacker = attacker;
        }

        public OutputDamageData CalculateDamage(float damage, IArenaAttackableEntity target, bool useEvadeLogic)
        {
            var output = new OutputDamageData { damage = damage };
            if (target == null)
            {
                // With no target, the raw damage is returned unchanged.
                return output;
            }

            if (useEvadeLogic && target.EvadeHit())
            {
                output.isMissed = true;
                return output;
            }

            if (attacker != null && attacker.Stats != null)
            {
                var critRate = attacker.Stats.GetStatTotal(CharacterStatType.CritRate);
                // Random.value lies in [0, 1], so a crit rate of 0.25 crits about one hit in four.
                // The multiplier is at least 1, so a crit never lowers damage.
                if (critRate > 0 && Random.value < critRate)
                {
                    output.isCriticalHit = true;
                    output.damage *= Mathf.Max(1f, attacker.Stats.GetStatTotal(CharacterStatType.CritDmgRate));
                }
            }

            output.damage = Mathf.Max(0, target.ReduceDamage(output.damage));
            return output;
        }

        public float CalculateLifeSteal(float dealtDamage)
        {
            if (attacker == null || attacker.Stats == null || dealtDamage <= 0)
            {
                return 0;
            }

            return dealtDamage * Mathf.Max(0, attacker.Stats.GetStatTotal(CharacterStatType.LifeSteal));
        }
    }
}
