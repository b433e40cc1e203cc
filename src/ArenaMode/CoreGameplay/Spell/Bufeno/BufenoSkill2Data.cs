/*
 * Adds a circular area radius and two buff ids, one for knock-back and one for a shield, to the
 * base spell asset.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BufenoSkill2Data", menuName = "Arena/CoreGameplay/Config/Spell/Bufeno/BufenoSkill2Data", order = 402)]
    public class BufenoSkill2Data: ScriptableBaseSpellData
    {
        [Space]
        public int aoeRadius;

        [Space]
        public string knockBackBuffId;
        public string shieldBuffId;
    }
}
