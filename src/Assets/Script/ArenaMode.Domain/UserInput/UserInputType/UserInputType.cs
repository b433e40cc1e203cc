/*
 * Input kinds for pressing and stopping movement, aiming, holding and releasing an attack, and
 * aiming, stopping and releasing a spell, with Undefined as 0.
 */
namespace ArenaMode
{
    public enum UserInputType
    {
        Undefined,
        PressingMovement,
        StopPressingMovement,
        AimingAttack,
        HoldingAttack,
        ReleaseAttack,
        AimingSpell,
        StopAimingSpell,
        ReleaseSpell,
    }
}
