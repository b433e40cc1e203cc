/*
 * Adds two projectiles to the base spell asset: a carrot with a launch offset and speed, and a
 * time field with a lifetime. It also adds a buff id and a sound id for the field.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "LunaSkill1Data", menuName = "Arena/CoreGameplay/Config/Spell/Luna/LunaSkill1Data", order = 501)]
    public class LunaSkill1Data: ScriptableBaseSpellData
    {
        [Space]
        public string carrotProjectileId;
        public Vector3 launchCarrotOffset;
        public int carrotProjectileSpeed;

        [Space]
        public string timeFieldProjectileId;
        public int timeFieldProjectileLifeTime;
        
        [Space]
        public string effectBuffId;

        [Space]
        public string timeFieldSfxId;
    }
}
