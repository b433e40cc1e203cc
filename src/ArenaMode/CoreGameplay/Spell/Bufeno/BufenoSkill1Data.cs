/*
 * Adds a box-shaped area to the base spell asset, given as a Vector3 size and offset, together
 * with a buff id and an effect id.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BufenoSkill1Data", menuName = "Arena/CoreGameplay/Config/Spell/Bufeno/BufenoSkill1Data", order = 401)]
    public class BufenoSkill1Data: ScriptableBaseSpellData
    {
        [Space]
        public Vector3 aoeSize;
        public Vector3 aoeOffset;

        [Space]
        public string buffEffectId;
        
        [Space]
        public string aoeVfxId;
    }
}
