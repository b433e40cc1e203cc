/*
 * Entity categories from None to PowerUp, with explicit values 0 to 5.
 */
namespace ArenaMode
{
    public enum EntityTag
    {
        None = 0,
        Unit = 1,
        Projectile = 2,
        Prop = 3,
        HardProp = 4,
        PowerUp = 5,
    }
}
