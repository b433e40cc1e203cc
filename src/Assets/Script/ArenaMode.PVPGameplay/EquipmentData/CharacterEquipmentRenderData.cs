/*
 * Pairs an equipment id string with an int rarity.
 */
namespace ArenaMode.SolePvpGameplay
{
    public struct CharacterEquipmentRenderData
    {
        public string equipmentId;
        public int rarity;
    }
}
