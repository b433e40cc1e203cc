/*
 * Contract for a character's runtime attributes: current and virtual HP, plus flat and percent
 * bonuses for projectile speed, projectile lifetime and bullet count. It is initialized from an
 * ICharacterStats and refreshed through IUpdatable. It raises events when HP, virtual HP or either
 * bullet count bonus changes.
 */
using Object = UnityEngine.Object;
using System;

namespace ArenaMode
{

    public interface ICharacterAttributes : IUpdatable
    {
        event AttributeAction onCurrentHpChanged;
        event AttributeAction onCurrentVirtualHpChanged;
        event AttributeAction onFlatBulletCountBonusChanged;
        event AttributeAction onPercentBulletCountBonusChanged;
        float CurrentHP { get; }
        float CurrentVirtualHP { get; }
        float FlatProjectileSpeedBonus { get; }
        float PercentProjectileSpeedBonus { get; }
        float FlatProjectileLifeTimeBonus { get; }
        float PercentProjectileLifeTimeBonus { get; }
        int FlatBulletCountBonus { get; }
        /// <summary>
        /// Read as a float, but SetPercentBulletCountBonus takes an int, so any value set through
        /// it is a whole number.
        /// </summary>
        float PercentBulletCountBonus { get; }
        void Initialize(ICharacterStats stats);
        void SetCurrentHp(float newHp);
        void SetCurrentVirtualHp(float newHp);
        void SetFlatBulletCountBonus(int value);
        void SetPercentBulletCountBonus(int value);
        void SetFlatProjectileSpeedBonus(float value);
        void SetPercentProjectileSpeedBonus(float value);
        void SetFlatProjectileLifeTimeBonus(float value);
        void SetPercentProjectileLifeTimeBonus(float value);
    }
}
