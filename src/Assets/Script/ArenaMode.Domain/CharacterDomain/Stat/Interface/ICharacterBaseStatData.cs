/*
 * Read-only base values for each character stat, all floats: HP, attack and defense, evade and
 * crit rates, speeds, regeneration, skill cooldown rate, life steal, healing and turning.
 */
namespace ArenaMode
{
    public interface ICharacterBaseStatData
    {
        /// <summary>
        /// Passed to ICharacterStats.Initialize and reached through IArenaCharacterData.BaseStats.
        /// </summary>
        float HP { get; }
        float ATK { get; }
        float DEF { get; }
        float EvadeRate { get; }
        float CritRate { get; }
        float CritDmgRate { get; }
        float MoveSpeed { get; }
        float AttackSpeed { get; }
        float HpRegen { get; }
        float ReloadSpeed { get; }
        float HeroSkillCdRate { get; }
        float MaxHpPercentRegen { get; }
        float LifeSteal { get; }
        float HealingModify { get; }
        float TurnSpeed { get; }
    }
}
