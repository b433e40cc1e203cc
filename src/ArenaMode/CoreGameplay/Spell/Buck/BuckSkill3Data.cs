/*
 * Extends the base spell asset with settings for a volley of knives: the projectile id, its speed
 * and lifetime, how many are thrown, recoil, a spawn offset and a hit effect id.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BuckSkill3Data", menuName = "Arena/CoreGameplay/Config/Spell/Buck/BuckSkill3Data", order = 303)]
    public class BuckSkill3Data: ScriptableBaseSpellData
    {
        [Space]
        public string knifeId;
        public int knifeSpeed;
        public int knifeLifetime;
        
        [Space]
        public int numberOfKnives;
        [Space]
        public float recoil;
        
        [Space]
        public Vector3 knifePositionOffset;
        
        [Space]
        public string knifeHitVfxId;
    }
}
