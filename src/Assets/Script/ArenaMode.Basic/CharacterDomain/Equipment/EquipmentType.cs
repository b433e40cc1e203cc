/*
 * An equipment kind with Weapon as its only member, and a three-step equipment size.
 */
namespace ArenaMode
{
    public enum EquipmentType
    {
        Weapon = 0,
    }

    public enum EquipmentSize
    {
        Small = 0,
        Medium = 1,
        Large = 2,
    }
}
