/*
 * A ranged normal attack with a magazine, staggered bursts and a reload. Each cast spends
 * BulletCost rounds and queues BulletPerLaunch bullets spaced DelayPerBullet ms apart. Bullets
 * with no delay fire at once, and Refresh, given the frame time, fires the rest when due and
 * counts down any reload. When the spell would go idle with fewer rounds than one cast costs, it
 * reloads instead and then refills to the maximum. Live bullets are tracked so each one deals
 * damage at most once before it is removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class RangeAttackSpell : BaseNormalAttackSpell, IRangeNormalAttackSpell
    {
        /// <summary>
        /// A queued bullet: its spread index, the milliseconds left before launch, and the aim
        /// direction captured at cast time.
        /// </summary>
        private class PendingBullet
        {
            public int index;
            public int delay;
            public Vector3 direction;
        }

        /// <summary>
        /// Raised with the current and maximum rounds each time the count is set.
        /// </summary>
        public event OnBulletChanged onBulletChanged;

        protected IRangeAttackSpellData rangeSpellData;
        protected int currentBulletCount;
        protected int currentReloadTime;

        private readonly List<PendingBullet> pendingBullets = new List<PendingBullet>();
        /// <summary>
        /// Bullets from this spell that have not yet died or hit; hits from any other projectile
        /// are ignored.
        /// </summary>
        private readonly HashSet<IArenaProjectile> flyingBullets = new HashSet<IArenaProjectile>();

        public int CurrentBulletCount => currentBulletCount;
        public int CurrentReloadTime => currentReloadTime;

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            rangeSpellData = spellData as IRangeAttackSpellData;
            base.LoadSpellData(spellData);
            SetCurrentBulletCount(GetMaxBulletsCount());
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            rangeSpellData = spellData as IRangeAttackSpellData;
        }

        protected override void DoSetSpellOwner(IArenaCharacter character)
        {
            base.DoSetSpellOwner(character);
            // A new owner can bring different bonus attributes, so the magazine is refilled to
            // that owner's maximum.
            SetCurrentBulletCount(GetMaxBulletsCount());
        }

        public int GetMaxBulletsCount()
        {
            if (rangeSpellData == null)
            {
                return 0;
            }

            if (SpellOwner == null || SpellOwner.Attributes == null)
            {
                return rangeSpellData.MaxBulletCount;
            }

            var attributes = SpellOwner.Attributes;
            // The flat bonus is added first, then the percent bonus, the result truncated with a
            // floor of 1: base 6 with +2 flat and 25% gives (6 + 2) × 1.25 = 10. Without an owner
            // or attributes, the raw count is returned with no floor.
            return Mathf.Max(1, (int)((rangeSpellData.MaxBulletCount + attributes.FlatBulletCountBonus) *
                                      (1 + attributes.PercentBulletCountBonus / 100f)));
        }

        public void SetCurrentBulletCount(int value)
        {
            // Clamped to 0..max, so overfills and negatives are cut off; the event fires even when
            // the value is unchanged.
            currentBulletCount = Mathf.Clamp(value, 0, GetMaxBulletsCount());
            onBulletChanged?.Invoke(currentBulletCount, GetMaxBulletsCount());
        }

        public override bool CanCast()
        {
            return base.CanCast() && rangeSpellData != null && currentBulletCount >= rangeSpellData.BulletCost;
        }

        protected override void TriggerCast()
        {
            base.TriggerCast();
            // Rounds are spent once per cast, not once per bullet in the burst.
            SetCurrentBulletCount(currentBulletCount - rangeSpellData.BulletCost);
            var bulletCount = Mathf.Max(1, rangeSpellData.BulletPerLaunch);
            for (var i = 0; i < bulletCount; i++)
            {
                // With 3 bullets and DelayPerBullet 100, the delays are 0, 100 and 200 ms.
                pendingBullets.Add(new PendingBullet { index = i, delay = i * rangeSpellData.DelayPerBullet, direction = selectedDirection });
            }

            // A delta of zero fires only the bullets whose delay is already 0 or less.
            LaunchDueBullets(0);
        }

        protected override void ChangeToIdle()
        {
            // A magazine below the cost of one cast turns the return to idle into a reload.
            if (rangeSpellData != null && currentBulletCount < rangeSpellData.BulletCost)
            {
                ChangeToReload();
                return;
            }

            base.ChangeToIdle();
        }

        protected virtual void ChangeToReload()
        {
            currentCooldown = 0;
            var reloadSpeed = SpellOwner != null && SpellOwner.Stats != null ? SpellOwner.Stats.GetStatTotal(CharacterStatType.ReloadSpeed) : 0;
            // The reload time in ms is divided by the ReloadSpeed stat: 2000 ms at speed 1.25
            // gives 1600 ms. A speed of 0 or less keeps the base time.
            currentReloadTime = reloadSpeed > 0 ? (int)(rangeSpellData.ReloadTime / reloadSpeed) : rangeSpellData.ReloadTime;
            SetState((int)RangeAttackSpellState.Reload);
            // A reload time of zero finishes at once instead of waiting for Refresh.
            if (currentReloadTime <= 0)
            {
                FinishReload();
            }
        }

        protected virtual void FinishReload()
        {
            currentReloadTime = 0;
            SetCurrentBulletCount(GetMaxBulletsCount());
            // Calls the base idle directly, which skips this class's override and its reload
            // check.
            base.ChangeToIdle();
        }

        public override void Refresh(float delta)
        {
            base.Refresh(delta);
            // Frame time in seconds becomes whole milliseconds, truncated: 0.0166 s gives 16 ms.
            var deltaMs = (int)(delta * 1000);
            // Queued bullets keep counting down during a reload as well.
            LaunchDueBullets(deltaMs);
            if (currentState == (int)RangeAttackSpellState.Reload)
            {
                // Clamped at 0 so the equality check below detects the end of the reload.
                currentReloadTime = Mathf.Max(0, currentReloadTime - deltaMs);
                if (currentReloadTime == 0)
                {
                    FinishReload();
                }
            }
        }

        private void LaunchDueBullets(int deltaMs)
        {
            for (var i = 0; i < pendingBullets.Count; i++)
            {
                var pendingBullet = pendingBullets[i];
                pendingBullet.delay -= deltaMs;
                if (pendingBullet.delay > 0)
                {
                    continue;
                }

                // Stepping i back after RemoveAt keeps the loop from skipping the entry that moves
                // into this slot.
                pendingBullets.RemoveAt(i--);
                LaunchBullet(pendingBullet.index, pendingBullet.direction);
            }
        }

        protected virtual void LaunchBullet(int index, Vector3 direction)
        {
            // A bullet that comes due after the owner is gone or dead is dropped.
            if (SpellOwner == null || SpellOwner.IsDead())
            {
                return;
            }

            // Each bullet is turned about the up axis by its recoil angle before its position and
            // rotation are worked out.
            direction = Quaternion.AngleAxis(CalculateRecoil(index), Vector3.up) * direction;
            var position = SpellOwner.Transform.Position + GetProjectileOffsetPosition(direction, rangeSpellData.BulletPositionOffset);
            var rotation = Quaternion.LookRotation(direction, Vector3.up);
            var projectileData = AContentProvider.Instance.GetProjectileData(rangeSpellData.BulletID);
            if (projectileData == null)
            {
                return;
            }

            var projectile = LaunchProjectile(projectileData, position, rotation, CalculateBulletLifeTime(), CalculateBulletSpeed(), OnBulletDie, OnBulletTriggerHit);
            if (projectile != null)
            {
                flyingBullets.Add(projectile);
            }

            if (!string.IsNullOrEmpty(rangeSpellData.ShootSfxId))
            {
                RaisePlaySfx(new PlaySfxData(rangeSpellData.ShootSfxId, position));
            }
        }

        protected float CalculateRecoil(int index)
        {
            var recoil = rangeSpellData.Recoil;
            if (recoil == 0)
            {
                return 0;
            }

            if (rangeSpellData.UseRandomRecoil)
            {
                return Random.Range(-recoil / 2f, recoil / 2f);
            }

            var bulletCount = Mathf.Max(1, rangeSpellData.BulletPerLaunch);
            // Spreads the bullets evenly across the recoil angle: recoil 30 with 3 bullets gives
            // −15, 0 and 15 degrees. Random mode instead picks any angle within half the recoil
            // either side.
            return bulletCount == 1 ? 0 : index * recoil / (bulletCount - 1) - recoil / 2f;
        }

        protected int CalculateBulletSpeed()
        {
            // In this class it is called only from LaunchBullet, after the owner check. The flat
            // bonus is added first, then the percent bonus: a start of 20 with +5 and 20% gives
            // 30.
            var attributes = SpellOwner.Attributes;
            if (attributes == null)
            {
                return rangeSpellData.BulletStartSpeed;
            }

            return (int)((rangeSpellData.BulletStartSpeed + attributes.FlatProjectileSpeedBonus) * (1 + attributes.PercentProjectileSpeedBonus / 100f));
        }

        protected int CalculateBulletLifeTime()
        {
            var attributes = SpellOwner.Attributes;
            if (attributes == null)
            {
                return rangeSpellData.BulletStartLifeTime;
            }

            // Uses the same flat-then-percent formula as bullet speed.
            return (int)((rangeSpellData.BulletStartLifeTime + attributes.FlatProjectileLifeTimeBonus) * (1 + attributes.PercentProjectileLifeTimeBonus / 100f));
        }

        private void OnBulletDie(IArenaProjectile projectile)
        {
            // Both handlers are unsubscribed so a dead bullet no longer calls into this spell.
            projectile.onDie -= OnBulletDie;
            projectile.EntityCollider.ColliderDetector.onTriggerEnter -= OnBulletTriggerHit;
            flyingBullets.Remove(projectile);
        }

        private void OnBulletTriggerHit(Collider collider, IEntityColliderDetector collisionDetector)
        {
            if (!TryGetProjectileHit(collider, collisionDetector, out var hitEntity, out var projectile) || !flyingBullets.Contains(projectile))
            {
                return;
            }

            // A valid, damageable target takes the damage and removes the bullet, so the bullet
            // hits at most once. Any other hit stops the bullet only if it is a bullet-blocking
            // prop; otherwise the bullet passes through.
            if (ValidateTarget(hitEntity) && hitEntity is IArenaAttackableEntity attackableEntity && attackableEntity.CanTakeDamage())
            {
                ApplyDamage(CalculateAttackDamage(), hitEntity);
                RemoveBullet(projectile);
            }
            else if (hitEntity is IStaticMapProp staticMapProp && staticMapProp.PreventBulletGoThrough)
            {
                RemoveBullet(projectile);
            }
        }

        private void RemoveBullet(IArenaProjectile projectile)
        {
            // Dropping it from flyingBullets first makes any later trigger events from it be
            // ignored.
            flyingBullets.Remove(projectile);
            projectile.SetRemoved();
        }
    }
}
