/*
 * Dash that lays burning trail zones behind its owner. ProcessExecuteData picks the direction;
 * ChangeToChanneling sets the dash layer, the destination and the channel length; each channel
 * update moves the owner and drops a trail projectile every distancePerTrail of travel. Entities
 * staying in a trail are collected, and every applyBufftick seconds LateRefresh gives each
 * collected entity the burn buff. It then empties the lists so the next trigger-stay events
 * collect those entities again. Exits, character deaths and projectile deaths remove entries, and
 * FinishChannel restores layer and control after a short delay.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Serializing;
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class FireFoxSkill1 : HeroActiveSpell
    {
        protected FoxSkill1Data foxSkill1Data;
        /// <summary>
        /// Colliders already seen in the current tick, so repeated stay events for one collider are
        /// processed once.
        /// </summary>
        private readonly List<Collider> hitCollider = new();
        /// <summary>
        /// Entities that get the burn buff at the next tick.
        /// </summary>
        private readonly List<IArenaEntity> hitEntities = new();
        /// <summary>
        /// Execute data for each live trail, removed when that trail dies.
        /// </summary>
        protected Dictionary<IArenaProjectile, SpellExecuteData> trailDatas = new();
        /// <summary>
        /// Distance traveled since the last trail, on the same scale as distancePerTrail.
        /// </summary>
        private int dashDistanceInterval;
        /// <summary>
        /// Burn interval in seconds of lateDelta; 0.05 applies the buff at most about twenty times
        /// a second.
        /// </summary>
        private float applyBufftick = 0.05f;
        private float currentBuffTick;

        public override void SetActive(bool value)
        {
            base.SetActive(value);
            if (value)
            {
                // The listener exists only while the spell is active, so it never outlives the
                // spell.
                ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
            }
            else
            {
                ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
            }
        }

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            // No input falls back to the current facing, so the dash always has a direction.
            if (inputDirection.sqrMagnitude == 0)
            {
                inputDirection = SpellOwner.Transform.FaceDirection;
            }

            selectedDirection = inputDirection;
        }

        protected override void FinishCast()
        {
            ChangeState((int)FoxSkillState.ThirdIdle);
        }

        protected override void ChangeToChanneling()
        {
            // This override does its own channel setup instead of calling the base; BeginDash must
            // come first because it sets channelDuration.
            hitEntities.Clear();
            BeginDash();
            currentChannelTime = 0;
            CheckAndLockChannelMovement();
            CheckAndLockChannelRotation();
            PlayChannelAnimation();
        }

        protected void BeginDash()
        {
            SpellOwner.SetObjectLayer(foxSkill1Data.dashLayer.LayerIndex);
            SpellOwner.StopMovement();
            SpellOwner.SetRotation(MathHelper.ConvertDirectionToQuaternionOXZ(selectedDirection));
            PlayDashSfx();
            var rawDestination = SpellOwner.Transform.Position + selectedDirection.normalized * foxSkill1Data.CastRange;
            var originPosition = SpellOwner.Transform.Position;
            // The end point is checked against the owner's collider radius before the dash length
            // is measured.
            var destination = ValidatePosition(originPosition, rawDestination, SpellOwner.EntityCollider.GetBoundaryRadius());

            dashDistanceInterval = 0;
            var traveledDistance = (destination - SpellOwner.Transform.Position).magnitude;
            // Channel length comes from the checked distance: 5 units at dashSpeed 10000 give 5 ×
            // 1000 / 10 = 500.
            channelDuration = (int)(traveledDistance * 1000f / (foxSkill1Data.dashSpeed / 1000f));
        }

        private void PlayDashSfx()
        {
            // not synced
            RaisePlaySfx(new PlaySfxData(
                foxSkill1Data.dashSfx,
                SpellOwner.Transform.Position));
        }

        protected override void ChannelingUpdate(float delta)
        {
            base.ChannelingUpdate(delta);
            DashUpdate(delta);
        }

        protected override async void FinishChannel()
        {
            // State and layer change at once, but movement, rotation and the casting spell are
            // released only after the 100 ms wait, so the owner stays locked briefly after the
            // dash.
            ChangeState((int)FoxSkillState.FourthIdle);
            FinishDash();
            PlayFinishChannelAnimation();
            await UniTask.Delay(100);
            CheckAndUnlockChannelMovement();
            CheckAndUnlockChannelRotation();
            SpellOwner.SetCastingSpell(null);
        }

        protected virtual void FinishDash()
        {
            SpellOwner.SetObjectLayer(LayerMask.NameToLayer("Character"));
        }

        private void DashUpdate(float delta)
        {
            SpellOwner.Transform.MoveDirection(selectedDirection.normalized, foxSkill1Data.dashSpeed / 1000f);
            // Accumulates dashSpeed × delta, clamped so the equality below can match exactly; e.g.
            // dashSpeed 10000 and delta 0.02 add 200, so with distancePerTrail 1000 a trail spawns
            // every fifth frame.
            dashDistanceInterval = (int)Mathf.Min(dashDistanceInterval + foxSkill1Data.dashSpeed * delta, foxSkill1Data.distancePerTrail);
            if (dashDistanceInterval == foxSkill1Data.distancePerTrail)
            {
                dashDistanceInterval = 0;
                CreateTrail(new SpellExecuteData
                {
                    selectedDirection = selectedDirection,
                    selectedTarget = selectedTarget
                });
            }
        }

        protected void CreateTrail(SpellExecuteData spellExecuteData)
        {
            // Trails spawn at the owner's current position with no rotation.
            Vector3 spawnPosition = SpellOwner.Transform.Position;

            var projectileData = AContentProvider.Instance.GetProjectileData(foxSkill1Data.trailProjectileID);
            var projectile = ArenaServiceLocator.GetService<IEntityCreator>().CreateProjectile(
                projectileData.EntityLogicController, spawnPosition, Quaternion.identity);

            if (projectile == null)
            {
                return;
            }

            projectile.LoadProjectileData(projectileData);

            // Handlers are attached before the projectile is activated, so they are in place from
            // its first frame.
            projectile.onDie += OnProjectileDie;
            projectile.EntityCollider.ColliderDetector.onTriggerStay += OnTrailTriggerStay;
            projectile.EntityCollider.ColliderDetector.onTriggerExit += OnTrailTriggerExit;

            projectile.Initialize(spawnPosition, Quaternion.identity);
            projectile.SetCurrentLifeTime(foxSkill1Data.trailLifeTime);

            AGameController.Instance.AddEntityToManager(projectile);
            projectile.SetActivated(true);

            // Dictionary.Add throws if the same projectile is already a key.
            trailDatas.Add(projectile, spellExecuteData);
        }

        private void OnProjectileDie(IArenaProjectile projectile)
        {
            trailDatas.Remove(projectile);
        }

        public override void LateRefresh(float lateDelta)
        {
            base.LateRefresh(lateDelta);
            ApplyBuffHitEntities(lateDelta);
        }

        /// <summary>
        /// Create an interval to convert burst effect into damage over time effect
        /// </summary>
        /// <param name="lateDelta"></param>
        private void ApplyBuffHitEntities(float lateDelta)
        {
            currentBuffTick += lateDelta;
            if (currentBuffTick >= applyBufftick)
            {
                if (hitEntities.Count > 0)
                {
                    // Walks backward and skips null entries.
                    for (var i = hitEntities.Count - 1; i >= 0; i--)
                    {
                        if (hitEntities[i] == null)
                        {
                            continue;
                        }

                        RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, hitEntities[i], foxSkill1Data.burnBuffID, null));
                    }

                    // Clearing both lists makes each entity still inside a trail be collected
                    // again by its next stay event, which turns contact into one buff per tick;
                    // hitCollider is cleared here only when at least one entity was collected.
                    hitEntities.Clear();
                    hitCollider.Clear();
                }

                // Any time past the interval is dropped, so ticks do not catch up after a long
                // frame.
                currentBuffTick = 0f; // Reset after applying effect
            }
        }

        private void OnTrailTriggerStay(Collider collider, IEntityColliderDetector collisionDetector)
        {
            if (hitCollider.Contains(collider))
            {
                return;
            }

            hitCollider.Add(collider);

            // Check if target found
            if (!collider.TryGetComponent<IEntityColliderDetector>(out var entityCollisionDetector))
            {
                return;
            }

            if (!entityCollisionDetector.GetActor().TryGetComponent<IArenaEntity>(out var arenaEntity))
            {
                return;
            }

            // An entity with two colliders in a trail is still queued once.
            if (hitEntities.Contains(arenaEntity))
            {
                return;
            }

            if (!ValidateTarget(arenaEntity))
            {
                return;
            }

            hitEntities.Add(arenaEntity);
        }

        private void OnTrailTriggerExit(Collider collider, IEntityColliderDetector collisionDetector)
        {
            // The collider is forgotten before the checks, so a re-entry is processed again.
            hitCollider.Remove(collider);

            // Check if target found
            if (!collider.TryGetComponent<IEntityColliderDetector>(out var entityCollisionDetector))
            {
                return;
            }

            if (!entityCollisionDetector.GetActor().TryGetComponent<IArenaEntity>(out var arenaEntity))
            {
                return;
            }

            if (!ValidateTarget(arenaEntity))
            {
                return;
            }

            // An entity leaving a trail loses its pending tick.
            hitEntities.Remove(arenaEntity);
        }

        private void OnCharacterDie(object obj)
        {
            var characterDieData = (CharacterDieData)obj;
            // The dead character is dropped from the pending list so no burn is raised for it.
            hitEntities.Remove(characterDieData.victim as ArenaEntity);
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            foxSkill1Data = spellData as FoxSkill1Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            foxSkill1Data = spellData as FoxSkill1Data;
        }

        public override void Interrupt()
        {
            switch (CurrentState)
            {
                case (int)BaseSpellState.Idle or (int)BaseSpellState.Cooldown:
                    return;
                case (int)BaseSpellState.Casting:
                    if (!castFrameTriggered)
                    {
                        FinishCast();
                    }

                    break;
                case (int)BaseSpellState.Channeling:
                    // A channel cut short still goes through FinishChannel, which restores the
                    // layer and control.
                    FinishChannel();
                    break;
            }

            base.Interrupt();
        }
    }
}
