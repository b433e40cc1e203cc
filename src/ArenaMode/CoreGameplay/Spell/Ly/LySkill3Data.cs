/*
 * Adds attack-speed, damage and move-speed bonuses and two bonus durations to the base spell
 * asset. Each field has a default that fills only newly created assets; for example, the defaults
 * make maxBonusDuration seven times killBonusDuration (7000 against 1000).
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "LySkill3Data", menuName = "Arena/CoreGameplay/Config/Spell/Ly/LySkill3Data", order = 603)]
    public class LySkill3Data : ScriptableBaseSpellData
    {
        [Space] 
        public float bonusAttackSpeed = 1f;
        
        [Space]
        public int bonusAttackFlatDamage = 100;
        public int bonusAttackPercentDamage = 150;
        
        [Space]
        public int bonusMoveSpeedPercent = 50;
        
        [Space]
        public int killBonusDuration = 1000;
        public int maxBonusDuration = 7000;
    }
}
