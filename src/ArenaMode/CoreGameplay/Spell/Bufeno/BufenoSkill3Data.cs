/*
 * Adds a maximum speed scale and an acceleration, a layer used while dashing, and a self
 * knock-back buff id to the base spell asset.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BufenoSkill3Data", menuName = "Arena/CoreGameplay/Config/Spell/Bufeno/BufenoSkill3Data", order = 403)]
    public class BufenoSkill3Data: ScriptableBaseSpellData
    {
        [Space]
        public int maxSpeedScale;
        public int speedAccelerate;
        
        
        [Space]
        public SingleUnityLayer dashingLayer;
        
        [Space]
        public string selfKnockbackBuffId;
    }
}
