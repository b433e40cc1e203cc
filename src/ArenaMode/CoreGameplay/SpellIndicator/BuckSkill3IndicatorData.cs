/*
 * Adds a range, a ray count and a recoil value to the base indicator asset.
 */
using UnityEngine;
using ArenaTargetFilter = ArenaMode.CoreGameplay.ArenaTargetFilter;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BuckSkill3IndicatorData", menuName = "Arena/CoreGameplay/Config/Spell Indicator/BuckSkill3IndicatorData", order = 0)]
    public class BuckSkill3IndicatorData: BaseSpellIndicatorData
    {
        [Space]
        [SerializeField] private float range;
        
        [Space]
        [SerializeField] private int numberOfRay;
        /// <summary>
        /// Stored as an int but read back as a float, so only whole values can be entered, while
        /// callers receive a float.
        /// </summary>
        [SerializeField] private int recoil;
        
        public int NumberOfRay => numberOfRay;
        public float Recoil => recoil;
        public float Range => range;
    }
}
