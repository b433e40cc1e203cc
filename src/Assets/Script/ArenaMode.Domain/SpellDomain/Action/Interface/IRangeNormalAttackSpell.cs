/*
 * Ammo contract for a range normal attack: current bullets and reload time, a maximum, a setter,
 * and onBulletChanged reporting the current and maximum counts together.
 */
namespace ArenaMode
{
    public delegate void OnBulletChanged(int currentValue, int maxValue);
    public interface IRangeNormalAttackSpell
    {
        event OnBulletChanged onBulletChanged;
        int CurrentBulletCount { get; }
        int CurrentReloadTime { get; }
        int GetMaxBulletsCount();
        void SetCurrentBulletCount(int value);
    }
}
