/*
 * Contract for a projectile entity that knows its source and data, holds an int speed and
 * lifetime, and raises onDie with itself as the argument.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public delegate void ProjectileEvent(IArenaProjectile projectile);
    public interface IArenaProjectile : IArenaEntity
    {
        event ProjectileEvent onDie;
        IProjectileData ProjectileData { get; }
        IArenaEntity Source { get; }
        /// <summary>
        /// Speed and lifetime are ints, matching BulletStartSpeed and BulletStartLifeTime in
        /// IRangeAttackSpellData.
        /// </summary>
        int CurrentSpeed { get; }
        int CurrentLifeTime { get; }
        void SetCurrentSpeed(int speed);
        void SetCurrentLifeTime(int lifeTime);
        void LoadProjectileData(IProjectileData projectileData);
        void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalDatas);
    }
}
