/*
 * Adds a single range value to the base indicator asset; the cone and position indicator types
 * build on it.
 */
using UnityEngine;
using ArenaTargetFilter = ArenaMode.CoreGameplay.ArenaTargetFilter;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "RangeIndicatorData", menuName = "Arena/CoreGameplay/Config/Spell Indicator/RangeIndicatorData", order = 0)]
    public class RangeIndicatorData: BaseSpellIndicatorData
    {
        [SerializeField] private float range;

        public float Range => range;
    }
}
