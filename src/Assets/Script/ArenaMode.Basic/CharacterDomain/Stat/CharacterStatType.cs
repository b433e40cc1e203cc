/*
 * Stat identifiers stored as a byte, 15 members numbered 0 to 14. The numbers are explicit, so
 * reordering the lines keeps stored values.
 */
namespace ArenaMode
{
    public enum CharacterStatType : byte
    {
        HP = 0,
        ATK = 1,
        DEF = 2,
        EvadeRate = 3,
        CritRate = 4,
        CritDmgRate = 5,
        MoveSpeed = 6,
        AttackSpeed = 7,
        HpRegen = 8,
        ReloadSpeed = 9,
        HeroSkillCdRate = 10,
        MaxHpPercentRegen = 11,
        LifeSteal = 12,
        HealingModify = 13,
        TurnSpeed = 14,
    }
}
