/*
 * Returns the heal a target actually receives: zero if the target is missing or cannot be healed,
 * otherwise its amplified heal with a floor of zero.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaHealCalculator : IHealCalculator
    {
        public float CalculateHeal(float heal, IArenaAttackableEntity attackableEntity)
        {
            if (attackableEntity == null || !attackableEntity.CanTakeHeal())
            {
                return 0;
            }

            return Mathf.Max(0, attackableEntity.AmplifyHeal(heal));
        }
    }
}
