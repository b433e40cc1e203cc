/*
 * Holds a character's live HP, shield (virtual HP) and projectile and bullet bonuses, and raises
 * events when HP, virtual HP or bullet bonuses change. Initialize must run first: it links the
 * stats that cap HP and drive regeneration in Refresh, and starts the character at full HP with no
 * shield.
 */
using UnityEngine;

namespace ArenaMode
{
    public delegate void AttributeAction(float value);

    public class CharacterAttributes : ICharacterAttributes
    {
        public event AttributeAction onCurrentHpChanged;
        public event AttributeAction onCurrentVirtualHpChanged;
        public event AttributeAction onFlatBulletCountBonusChanged;
        public event AttributeAction onPercentBulletCountBonusChanged;

        private ICharacterStats stats;

        public float CurrentHP { get; private set; }
        public float CurrentVirtualHP { get; private set; }
        public float FlatProjectileSpeedBonus { get; private set; }
        public float PercentProjectileSpeedBonus { get; private set; }
        public float FlatProjectileLifeTimeBonus { get; private set; }
        public float PercentProjectileLifeTimeBonus { get; private set; }
        public int FlatBulletCountBonus { get; private set; }
        public float PercentBulletCountBonus { get; private set; }

        public void Initialize(ICharacterStats stats)
        {
            this.stats = stats;
            CurrentVirtualHP = 0;
            SetCurrentHp(stats.GetStatTotal(CharacterStatType.HP));
        }

        public void SetCurrentHp(float newHp)
        {
            // Without stats the new value is its own cap, so only negatives are clamped. The event
            // fires even when the value is unchanged.
            var maxHp = stats != null ? stats.GetStatTotal(CharacterStatType.HP) : newHp;
            CurrentHP = Mathf.Clamp(newHp, 0, maxHp);
            onCurrentHpChanged?.Invoke(CurrentHP);
        }

        public void SetCurrentVirtualHp(float newHp)
        {
            // Floored at 0 with no upper cap, so shields from several sources stack.
            CurrentVirtualHP = Mathf.Max(0, newHp);
            onCurrentVirtualHpChanged?.Invoke(CurrentVirtualHP);
        }

        public void SetFlatBulletCountBonus(int value)
        {
            FlatBulletCountBonus = value;
            onFlatBulletCountBonusChanged?.Invoke(value);
        }

        /// <summary>
        /// Takes an int but stores it in a float property.
        /// </summary>
        public void SetPercentBulletCountBonus(int value)
        {
            PercentBulletCountBonus = value;
            onPercentBulletCountBonusChanged?.Invoke(value);
        }

        /// <summary>
        /// The projectile speed and lifetime setters raise no event, so readers must poll them.
        /// </summary>
        public void SetFlatProjectileSpeedBonus(float value)
        {
            FlatProjectileSpeedBonus = value;
        }

        public void SetPercentProjectileSpeedBonus(float value)
        {
            PercentProjectileSpeedBonus = value;
        }

        public void SetFlatProjectileLifeTimeBonus(float value)
        {
            FlatProjectileLifeTimeBonus = value;
        }

        public void SetPercentProjectileLifeTimeBonus(float value)
        {
            PercentProjectileLifeTimeBonus = value;
        }

        public void Refresh(float delta)
        {
            // Dead or full-HP characters do not regenerate.
            if (stats == null || CurrentHP <= 0)
            {
                return;
            }

            var maxHp = stats.GetStatTotal(CharacterStatType.HP);
            if (CurrentHP >= maxHp)
            {
                return;
            }

            // Regen per second is flat HpRegen plus a percent of max HP. Example: max 1000,
            // HpRegen 5 and MaxHpPercentRegen 1 give 15 per second, so a 0.1 s frame heals 1.5;
            // SetCurrentHp clamps any overshoot to max.
            var regenPerSecond = stats.GetStatTotal(CharacterStatType.HpRegen)
                                 + maxHp * stats.GetStatTotal(CharacterStatType.MaxHpPercentRegen) / 100f;
            if (regenPerSecond > 0)
            {
                SetCurrentHp(CurrentHP + regenPerSecond * delta);
            }
        }

        public void LateRefresh(float lateDelta)
        {
        }

        public void FixedRefresh(float fixedDelta)
        {
        }
    }
}
