/*
 * Adds bomb settings to the base spell asset: a flying projectile id and speed, a move delay, and
 * a spawn offset. It also holds a run speed, lifetime and target search range, an explosion
 * radius, a buff id, and explosion effect and sound ids.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "LunaSkill2Data", menuName = "Arena/CoreGameplay/Config/Spell/Luna/LunaSkill2Data", order = 502)]
    public class LunaSkill2Data : ScriptableBaseSpellData
    {
        [Space]
        public string flyTikbombProjectileId;
        public int flyTikbombSpeed;
        
        [Space]
        public int moveDelay;
        [Space]
        public Vector3 tikbombPositionOffset;
        [Space]
        public int tikbombRunSpeed;
        public int tikbombRunLifeTime;
        public int tikbombTargetFindRange;

        [Space]
        public int tikbombExplodeRadius;

        [Space]
        public string buffAffectId;
        
        [Space]
        public string bombExplodeVfxId;

        [Space]
        public string bombExplodeSfxId;
    }
}
