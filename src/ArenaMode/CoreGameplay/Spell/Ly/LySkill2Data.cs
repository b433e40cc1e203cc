/*
 * Adds a virtual HP amount, given as a percentage, and a shield effect id to the base spell asset.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "LySkill2Data", menuName = "Arena/CoreGameplay/Config/Spell/Ly/LySkill2Data", order = 602)]
    public class LySkill2Data: ScriptableBaseSpellData
    {
        [Space]
        public int virtualHpPercent;

        [Space]
        public string vfxShieldId;
    }
}
