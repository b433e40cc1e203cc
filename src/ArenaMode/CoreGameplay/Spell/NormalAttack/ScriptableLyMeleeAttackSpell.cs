/*
 * Extends the melee attack asset, so this type keeps every melee and base spell setting and adds a
 * slash projectile's id, speed, lifetime and spawn offset.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableLyMeleeAttackSpell", menuName = "Arena/CoreGameplay/Config/Spell/NormalAttack/LyMeleeAttackSpell", order = 11)]
    public class ScriptableLyMeleeAttackSpell: ScriptableMeleeAttackSpell
    {
        [Space] public string slashProjectileId;

        public int slashSpeed;
        public int slashLifeTime;
        [Space]
        public Vector3 slashPositionOffset;
    }
}
