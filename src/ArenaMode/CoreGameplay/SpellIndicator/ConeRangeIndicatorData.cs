/*
 * Extends the range indicator with a cone angle, so a cone indicator carries the base fields, a
 * range and this angle.
 */
using UnityEngine;
using ArenaTargetFilter = ArenaMode.CoreGameplay.ArenaTargetFilter;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ConeRangeIndicatorData", menuName = "Arena/CoreGameplay/Config/Spell Indicator/ConeRangeIndicatorData", order = 0)]
    public class ConeRangeIndicatorData: RangeIndicatorData
    {
        [SerializeField] private float coneAngle;

        public float ConeAngle => coneAngle;
    }
}
