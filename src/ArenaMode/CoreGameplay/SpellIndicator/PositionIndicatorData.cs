/*
 * Extends the range indicator with a size for the marked position, so the asset holds the base
 * fields, a range and this size.
 */
using UnityEngine;
using ArenaTargetFilter = ArenaMode.CoreGameplay.ArenaTargetFilter;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "PositionIndicatorData", menuName = "Arena/CoreGameplay/Config/Spell Indicator/PositionIndicatorData", order = 0)]
    public class PositionIndicatorData: RangeIndicatorData
    {
        [SerializeField] private float positionSize;

        public float PositionSize => positionSize;
    }
}
