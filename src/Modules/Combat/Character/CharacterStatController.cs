/*
 * Holds each character stat as a CharacterStat with a base value and min/max bounds, applies stat
 * modifiers to it, and on the server mirrors the whole table to observers. Initialize rebuilds
 * every stat from the base data, so modifiers added earlier are dropped with the old entries. Each
 * public change raises OnStatsChanged. Clients overwrite their entries from the buffered RPC, so a
 * client that joins later still receives the last table the server sent.
 */
using System.Collections.Generic;
using FishNet.Object;
using StatConst = ArenaMode.Const.CharacterStatConst;

namespace ArenaMode
{
    public class CharacterStatController : ACharacterStatController
    {
        private readonly Dictionary<CharacterStatType, CharacterStat> stats = new Dictionary<CharacterStatType, CharacterStat>();

        public override void Initialize(ICharacterBaseStatData statData)
        {
            // Clearing first drops the old stats together with any modifiers they carried.
            stats.Clear();
            SetStat(CharacterStatType.HP, StatCalculatingType.Normal, statData.HP, StatConst.HP_MIN, StatConst.HP_MAX);
            SetStat(CharacterStatType.ATK, StatCalculatingType.Normal, statData.ATK, StatConst.ATK_MIN, StatConst.ATK_MAX);
            SetStat(CharacterStatType.DEF, StatCalculatingType.Normal, statData.DEF, StatConst.DEF_MIN, StatConst.DEF_MAX);
            SetStat(CharacterStatType.EvadeRate, StatCalculatingType.Rate, statData.EvadeRate, StatConst.EVADE_RATE_MIN, StatConst.EVADE_RATE_MAX);
            SetStat(CharacterStatType.CritRate, StatCalculatingType.Rate, statData.CritRate, StatConst.CRIT_RATE_MIN, StatConst.CRIT_RATE_MAX);
            SetStat(CharacterStatType.CritDmgRate, StatCalculatingType.Rate, statData.CritDmgRate, StatConst.CRIT_DAMAGE_RATE_MIN, StatConst.CRIT_DAMAGE_RATE_MAX);
            SetStat(CharacterStatType.MoveSpeed, StatCalculatingType.Normal, statData.MoveSpeed, StatConst.MOVE_SPEED_MIN, StatConst.MOVE_SPEED_MAX);
            SetStat(CharacterStatType.AttackSpeed, StatCalculatingType.Normal, statData.AttackSpeed, StatConst.ATTACK_SPEED_MIN, StatConst.ATTACK_SPEED_MAX);
            SetStat(CharacterStatType.HpRegen, StatCalculatingType.Normal, statData.HpRegen, StatConst.HP_GEN_MIN, StatConst.HP_GEN_MAX);
            SetStat(CharacterStatType.ReloadSpeed, StatCalculatingType.Normal, statData.ReloadSpeed, StatConst.RELOAD_SPEED_MIN, StatConst.RELOAD_SPEED_MAX);
            SetStat(CharacterStatType.HeroSkillCdRate, StatCalculatingType.TimeReduce, statData.HeroSkillCdRate, StatConst.HERO_CD_RATE_MIN, StatConst.HERO_CD_RATE_MAX);
            SetStat(CharacterStatType.MaxHpPercentRegen, StatCalculatingType.Normal, statData.MaxHpPercentRegen, StatConst.PERCENT_HP_GEN_MIN, StatConst.PERCENT_HP_GEN_MAX);
            SetStat(CharacterStatType.LifeSteal, StatCalculatingType.Rate, statData.LifeSteal, StatConst.LIFE_STEAL_MIN, StatConst.LIFE_STEAL_MAX);
            // HEALING_MODIFY_MIN (1.5) would amplify every heal, so the bonus starts at 0.
            SetStat(CharacterStatType.HealingModify, StatCalculatingType.Rate, statData.HealingModify, 0, StatConst.HEALING_MODIFY_MAX);
            SetStat(CharacterStatType.TurnSpeed, StatCalculatingType.Normal, statData.TurnSpeed, StatConst.TURN_SPEED_MIN, StatConst.TURN_SPEED_MAX);
            // Only the server sends the table, after all stats are set, so observers get one
            // complete table instead of partial ones.
            if (IsServer)
            {
                ObserversRpcSyncStats(stats);
            }
            RaiseOnStatsChanged();
        }

        /// <summary>
        /// Replaces any existing stat of that type, modifiers included.
        /// </summary>
        private void SetStat(CharacterStatType type, StatCalculatingType calculatingType, float baseValue, float min, float max)
        {
            stats[type] = new CharacterStat(calculatingType, baseValue, min, max);
        }

        /// <summary>
        /// BufferLast keeps only the most recent table for late joiners, which is enough because
        /// each message carries every stat.
        /// </summary>
        [ObserversRpc(BufferLast = true)]
        private void ObserversRpcSyncStats(Dictionary<CharacterStatType, CharacterStat> syncStats)
        {
            // The server skips its own broadcast, since its table is the source.
            if (IsServer)
            {
                return;
            }

            // Entries are overwritten by key, so stat types missing from the message keep their
            // local values.
            foreach (var stat in syncStats)
            {
                stats[stat.Key] = stat.Value;
            }
            RaiseOnStatsChanged();
        }

        public override float GetStatTotal(CharacterStatType type)
        {
            // An unknown stat type reads as 0 instead of throwing, so a missing stat counts as
            // zero in formulas such as the attack-speed cooldown.
            return stats.TryGetValue(type, out var stat) ? stat.GetTotal() : 0;
        }

        public override float GetStatBaseValue(CharacterStatType type)
        {
            return stats.TryGetValue(type, out var stat) ? stat.BaseValue : 0;
        }

        public override void AddStatModifier(CharacterStatModifier modifier)
        {
            DoApplyModifier(modifier, 1);
            RaiseOnStatsChanged();
        }

        public override void RemoveStatModifier(CharacterStatModifier modifier)
        {
            DoApplyModifier(modifier, -1);
            RaiseOnStatsChanged();
        }

        /// <summary>
        /// The change event is raised once for the whole batch, although each item still syncs on
        /// its own in DoApplyModifier.
        /// </summary>
        public override void AddStatModifiers(IEnumerable<CharacterStatModifier> modifiers)
        {
            foreach (var statModifier in modifiers)
            {
                DoApplyModifier(statModifier, 1);
            }
            RaiseOnStatsChanged();
        }

        public override void RemoveStatModifiers(IEnumerable<CharacterStatModifier> modifiers)
        {
            foreach (var statModifier in modifiers)
            {
                DoApplyModifier(statModifier, -1);
            }
            RaiseOnStatsChanged();
        }

        /// <summary>
        /// Modifiers for stat types that are not in the table are ignored without an error. A sign
        /// above zero adds and any other sign removes. The stat receives the modifier's base, flat
        /// and percent values rather than the modifier object.
        /// </summary>
        private void DoApplyModifier(CharacterStatModifier modifier, int sign)
        {
            if (!stats.TryGetValue(modifier.statType, out var stat))
            {
                return;
            }

            if (sign > 0)
            {
                stat.AddModifier(modifier.baseValue, modifier.flatBonus, modifier.percentBonus);
            }
            else
            {
                stat.RemoveModifier(modifier.baseValue, modifier.flatBonus, modifier.percentBonus);
            }

            // On the server, every single modifier sends the full table, so a batch of three
            // modifiers sends three RPCs.
            if (IsServer)
            {
                ObserversRpcSyncStats(stats);
            }
        }
    }
}
