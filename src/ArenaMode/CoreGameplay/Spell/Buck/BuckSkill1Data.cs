/*
 * Extends the base spell asset with one extra setting: a buff effect id, held as a string and
 * edited in the inspector.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BuckSkill1Data", menuName = "Arena/CoreGameplay/Config/Spell/Buck/BuckSkill1Data", order = 301)]
    public class BuckSkill1Data: ScriptableBaseSpellData
    {
        [Space]
        public string buffEffectId;
    }
}
