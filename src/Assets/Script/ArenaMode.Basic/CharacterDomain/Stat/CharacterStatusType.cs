/*
 * Byte-sized boolean statuses. Values 0 to 5 are states such as stun and the locks, and 6 to 11
 * are Can* permissions, such as those the buff effects check. A separate Or/And logic enum
 * follows.
 */
namespace ArenaMode
{
    public enum CharacterStatusType : byte
    {
        Stun = 0,
        Knockback = 1,
        LockMovement = 2,
        LockRotation = 3,
        LockAttack = 4,
        LockCastSpell = 5,
        CanBeStun = 6,
        CanBeKnockBack = 7,
        CanBeTargeted = 8,
        CanTakeDamage = 9,
        CanTakeHeal = 10,
        CanTakeBuff = 11,
    }

    public enum CharacterStatusLogic : byte
    {
        Or = 0,
        And = 1,
    }
}
