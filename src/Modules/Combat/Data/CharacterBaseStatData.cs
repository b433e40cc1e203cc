/*
 * Serializable set of base character stats, one float per stat, filled from Unity-serialized data
 * and passed to stat controllers as ICharacterBaseStatData.
 */
using UnityEngine;

namespace ArenaMode
{
    [System.Serializable]
    public class CharacterBaseStatData : ICharacterBaseStatData
    {
        /// <summary>
        /// field: SerializeField targets the property's backing field, so Unity serializes it while
        /// the private setter keeps code from changing values after load.
        /// </summary>
        [field: SerializeField] public float HP { get; private set; }
        [field: SerializeField] public float ATK { get; private set; }
        [field: SerializeField] public float DEF { get; private set; }
        [field: SerializeField] public float EvadeRate { get; private set; }
        [field: SerializeField] public float CritRate { get; private set; }
        [field: SerializeField] public float CritDmgRate { get; private set; }
        [field: SerializeField] public float MoveSpeed { get; private set; }
        [field: SerializeField] public float AttackSpeed { get; private set; }
        [field: SerializeField] public float HpRegen { get; private set; }
        [field: SerializeField] public float ReloadSpeed { get; private set; }
        [field: SerializeField] public float MaxBullet { get; private set; }
        [field: SerializeField] public float HeroSkillCdRate { get; private set; }
        [field: SerializeField] public float MaxHpPercentRegen { get; private set; }
        [field: SerializeField] public float LifeSteal { get; private set; }
        [field: SerializeField] public float HealingModify { get; private set; }
        /// <summary>
        /// Any stat left out of the serialized data keeps the float default of 0.
        /// </summary>
        [field: SerializeField] public float TurnSpeed { get; private set; }
    }
}
