/*
 * Adds orbit settings to the base spell asset as arrays of speeds and distances, together with a
 * change-orbit duration, a return-to-neck duration, a head projectile id with launch offset, and a
 * hit effect id.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "JackSkill1Data", menuName = "Arena/CoreGameplay/Config/Spell/Jack O'Lantern/JackSkill1Data", order = 201)]
    public class JackSkill1Data: ScriptableBaseSpellData
    {
        [Space]
        public int[] orbitSpeeds;
        public int[] orbitDistances;
        [Space]
        public int changeOrbitDuration;

        [Space]
        public int goToNeckDuration;
        
        [Space]
        public string headProjectileID;
        public Vector3 launchHeadPositionOffset;

        [Space]
        public string hitVfxId;
    }
}
