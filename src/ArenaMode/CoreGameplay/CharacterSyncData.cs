/*
 * Network snapshot of a character: adds its data ID, skin, team, casting and normal-attack spells,
 * and int-keyed spells to the base entity fields.
 */
using System.Collections.Generic;
using FishNet.Serializing;

namespace ArenaMode.CoreGameplay {
    public class CharacterSyncData : BaseArenaEntitySyncData {
        public string characterDataId;
        public int selectedSkinId;
        public ArenaTeam team;
        public AArenaSpell castingSpell;
        public AArenaSpell normalAttackSpell;
        public Dictionary<int, AArenaSpell> spells;
    }
}
