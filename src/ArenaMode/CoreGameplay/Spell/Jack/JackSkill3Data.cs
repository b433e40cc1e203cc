/*
 * Adds settings for a batch of fireballs to the base spell asset: a projectile id and count, a
 * launch offset, speed, area radius, a buff id, and ids for muzzle, area and hit effects.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "JackSkill3Data", menuName = "Arena/CoreGameplay/Config/Spell/Jack O'Lantern/JackSkill3Data", order = 203)]
    public class JackSkill3Data: ScriptableBaseSpellData
    {
        [Space]
        public string fireballProjectileID;
        public int fireballCount;
        [Space]
        public Vector3 launchFireballPositionOffset;
        [Space]
        public int fireballSpeed;
        public int fireballAoeRadius;

        [Space]
        public string applyBuffId;

        [Space]
        public string muzzleVfxId;

        public string aoeVfxId;

        public string hitVfxId;
    }
}
