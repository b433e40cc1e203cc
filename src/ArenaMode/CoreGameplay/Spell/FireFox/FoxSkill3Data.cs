/*
 * Adds bomb settings to the base spell asset: an area radius, a projectile id, a spawn offset,
 * blast effect and sound ids, and a speed.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "FoxSkill3Data", menuName = "Arena/CoreGameplay/Config/Spell/FireFox/FoxSkill3Data", order = 103)]
    public class FoxSkill3Data : ScriptableBaseSpellData
    {
        [Space]
        public int aoeRadius;
        
        [Space]
        public string bombProjectileID;
        [Space]
        public Vector3 bombPositionOffset;

        [Space] 
        public string bombBlowVfxId;

        public string bombBlowSfxId;

        /// <summary>
        /// The 1000 default only fills newly created assets; assets already saved keep their stored
        /// value.
        /// </summary>
        public int bombSpeed = 1000;
    }
}
