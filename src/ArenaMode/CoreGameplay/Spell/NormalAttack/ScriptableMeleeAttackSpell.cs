/*
 * Adds melee settings to the base spell asset: extra cast animation names, an area given by radius
 * and angle, and a hit effect id. These are kept private and read through IMeleeAttackSpellData.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableMeleeAttackSpell", menuName = "Arena/CoreGameplay/Config/Spell/NormalAttack/MeleeAttackSpell", order = 11)]
    public class ScriptableMeleeAttackSpell : ScriptableBaseSpellData, IMeleeAttackSpellData
    {
        [Space]
        [SerializeField] private string[] additionalCastAnimations;

        [Space]
        [SerializeField] private int aoeRadius;
        [SerializeField] private int aoeAngle;

        [Space]
        [SerializeField] private string hitVfxId;

        /// <summary>
        /// Returns the asset's own array rather than a copy, so a change a caller makes to its
        /// elements changes the loaded asset.
        /// </summary>
        public string[] AdditionalCastAnimations => additionalCastAnimations;
        public int AoeRadius => aoeRadius;
        public int AoeAngle => aoeAngle;
        public string HitVfxId => hitVfxId;
    }
}
