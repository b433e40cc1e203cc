/*
 * Adds dash, height-limit, area, buff, animation-time and effect-id settings to the base spell
 * asset. All are public fields that Unity serializes and shows in the inspector; [Space] only adds
 * gaps between groups there.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BuckSkill2Data", menuName = "Arena/CoreGameplay/Config/Spell/Buck/BuckSkill2Data", order = 302)]
    public class BuckSkill2Data: ScriptableBaseSpellData
    {
        [Space]
        public int dashSpeed;
        public SingleUnityLayer dashLayer;
        
        [Space]
        public int maxDashHeight;
        public int minDashHeight;


        [Space]
        public int aoeRadius;

        [Space]
        public string buffEffectId;
        
        [Space]
        public int finishAnimationPlayTime;
        
        [Space]
        public string aoeVfxId;
        
        public string dashVfxId;
    }
}
