/*
 * Melee attack settings: an int area radius and angle, extra cast animations and a hit vfx id.
 */
namespace ArenaMode
{
    public interface IMeleeAttackSpellData
    {
        int AoeRadius { get; }
        int AoeAngle { get; }
        string[] AdditionalCastAnimations { get; }
        string HitVfxId { get; }
    }
}
