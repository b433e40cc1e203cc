/*
 * Adds a sword projectile's id, fly speed and lifetime, the duration of its return, and a spawn
 * offset to the base spell asset.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "LySkill1Data", menuName = "Arena/CoreGameplay/Config/Spell/Ly/LySkill1Data", order = 601)]
    public class LySkill1Data : ScriptableBaseSpellData
    {
        [Space]
        public string swordProjectileId;
        public int swordFlySpeed;
        public int swordFlyLifeTime;

        [Space]
        public int swordGoBackDuration;
        
        [Space]
        public Vector3 swordPositionOffset;
    }
}
