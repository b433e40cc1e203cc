/*
 * Adds an area radius, two buff ids, the frame at which the area effect plays, and an effect id
 * and a channel sound id to the base spell asset.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "FoxSkill2Data", menuName = "Arena/CoreGameplay/Config/Spell/FireFox/FoxSkill2Data", order = 102)]
    public class FoxSkill2Data : ScriptableBaseSpellData
    {
        [Space]
        public int aoeRadius;
        public string bonusBuffId;
        public string knockbackBuffId;

        [Space]
        public int playAoeFrame;
        
        public string aoeVfxId;

        public string channelSfxId;
    }
}
