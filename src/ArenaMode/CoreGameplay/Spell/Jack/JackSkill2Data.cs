/*
 * Adds a head projectile's id, flight speed and lifetime, a return-to-neck duration, a launch
 * offset and a buff id to the base spell asset.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "JackSkill2Data", menuName = "Arena/CoreGameplay/Config/Spell/Jack O'Lantern/JackSkill2Data", order = 202)]
    public class JackSkill2Data: ScriptableBaseSpellData
    {
        [Space]
        public string headProjectileID;
        public int headFlySpeed;
        public int headFlyLifeTime;

        [Space]
        public int goToNeckDuration;
        public Vector3 launchHeadPositionOffset;

        [Space]
        public string applyBuffId;
    }
}
