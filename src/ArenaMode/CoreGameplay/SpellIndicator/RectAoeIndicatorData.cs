/*
 * Adds a rectangle size, stored as a Vector3, to the base indicator asset. It derives from the
 * base directly, so it has no range.
 */
using UnityEngine;
using ArenaTargetFilter = ArenaMode.CoreGameplay.ArenaTargetFilter;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "RectAoeIndicatorData", menuName = "Arena/CoreGameplay/Config/Spell Indicator/RectAoeIndicatorData", order = 0)]
    public class RectAoeIndicatorData: BaseSpellIndicatorData
    {
        [SerializeField] private Vector3 rectSize;

        public Vector3 RectSize => rectSize;
    }
}
