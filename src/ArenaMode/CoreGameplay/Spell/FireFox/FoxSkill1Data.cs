/*
 * Adds a dash speed and layer, a trail projectile with its lifetime and spacing distance, a burn
 * buff id and a dash sound id to the base spell asset.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "FoxSkill1Data", menuName = "Arena/CoreGameplay/Config/Spell/FireFox/FoxSkill1Data", order = 101)]
    public class FoxSkill1Data: ScriptableBaseSpellData
    {
        [Space]
        public int dashSpeed;
        public SingleUnityLayer dashLayer;
        
        [Space]
        public string trailProjectileID;
        public int trailLifeTime;
        public int distancePerTrail;
        
        [Space]
        public string burnBuffID;
        
        [Space]
        public string dashSfx;
    }
}
