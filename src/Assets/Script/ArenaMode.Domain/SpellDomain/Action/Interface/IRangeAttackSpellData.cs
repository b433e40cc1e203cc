/*
 * Range attack settings: bullets per launch and the delay between them, recoil and its random
 * flag, bullet offset, maximum bullet count, reload time, bullet cost, bullet id, starting speed
 * and lifetime, and a shoot sound id.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IRangeAttackSpellData
    {
        int BulletPerLaunch { get; }
        int DelayPerBullet { get; }
        float Recoil { get; }
        bool UseRandomRecoil { get; }
        Vector3 BulletPositionOffset { get; }
        int MaxBulletCount { get; }
        int ReloadTime { get; }
        int BulletCost { get; }
        string BulletID { get; }
        int BulletStartSpeed { get; }
        int BulletStartLifeTime { get; }
        string ShootSfxId { get; }
    }
}
