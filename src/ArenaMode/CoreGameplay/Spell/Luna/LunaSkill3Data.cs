/*
 * Adds frame numbers for a teleport, its reappearance and the two matching effects to the base
 * spell asset. It also holds disappear and appear effect ids and a blink sound id.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "LunaSkill3Data", menuName = "Arena/CoreGameplay/Config/Spell/Luna/LunaSkill3Data", order = 503)]
    public class LunaSkill3Data: ScriptableBaseSpellData
    {
        [Space]
        public int teleportFrame;
        [Space]
        public int appearFrame;

        [Space]
        public int showDisAppearVfxFrame;
        public string disappearVfxId;

        [Space]
        public int showAppearVfxFrame;
        public string appearVfxId;

        [Space]
        public string blinkSfxId;
    }
}
