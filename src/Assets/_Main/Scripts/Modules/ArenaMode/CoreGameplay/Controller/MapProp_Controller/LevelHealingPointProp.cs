/*
 * Runs a healing pad on the map. While the pad is activated, Refresh counts up to the loaded
 * cooldown, then marks the pad ready and, on the server, tells observers to show the ready VFX.
 * The first entity that stays in the trigger and can take heal uses up that readiness, which
 * restarts the cooldown and posts heal and VFX events. LoadPropData must set the timing values
 * first, and newly connected clients get the current ready state through ServerSyncData.
 */
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LevelHealingPointProp : BaseDynamicProp
    {
        private float cooldown;
        private float healingPercent;

        /// <summary>
        /// Holds the time counted toward the cooldown; it is clamped to the cooldown and reset to 0
        /// when the pad turns ready.
        /// </summary>
        private float currentCooldown;
        
        /// <summary>
        /// Shared by Refresh, the trigger check and the sync data; true means the next qualifying
        /// entity gets healed.
        /// </summary>
        private bool isHealingReady;
        
        private string healingPointTriggerVfxId;
        
        [SerializeField] private GameObject healingOnVfx;

        [TargetRpc]
        private void TargetRpcSyncHealingPointData(NetworkConnection connection,LevelHealingPointPropSyncData data)
        {
            ApplySyncEntityData(data);
            ApplySyncPropData(data);
            ApplySyncHealingPointData(data);
        }

        private void ApplySyncHealingPointData(LevelHealingPointPropSyncData data)
        {
            DoShowHealingStatus(data.isHealingReady);
        }
        protected override void ServerSyncData(NetworkConnection connection)
        {
            // Sync is skipped until prop data is loaded, because CreateHealingPointSyncData reads
            // PropData.ID.
            if (PropData == null)
            {
                return;
            }
            
            TargetRpcSyncHealingPointData(connection, CreateHealingPointSyncData());
        }
        protected LevelHealingPointPropSyncData CreateHealingPointSyncData()
        {
            return new LevelHealingPointPropSyncData()
            {
                id = ID,
                isActivated = IsActivated,
                team = Team,
                name = Name,
                skinId = SelectedSkinId,
                propDataId = PropData.ID,
                isHealingReady = isHealingReady
            };
        }
        public override void LoadPropData(IMapPropData propData)
        {
            base.LoadPropData(propData);
            // Prop data of any other type leaves the healing fields untouched. Each healing load
            // starts not ready, so the pad waits a full cooldown before its first heal.
            if (propData is HealingPointPropData healingPointPropData)
            {
                cooldown = healingPointPropData.CooldownTime;
                healingPercent = healingPointPropData.HpHealingPercent;
                currentCooldown = 0;
                isHealingReady = false;
                healingPointTriggerVfxId = healingPointPropData.HealingTriggerVfxId;
            }
        }

        private void DoShowHealingStatus(bool isHealingReady)
        {
            healingOnVfx.gameObject.SetActive(isHealingReady);
        }

        public override void Refresh(float delta)
        {
            if (!IsActivated)
            {
                return;
            }
            
            if (isHealingReady)
            {
                return;
            }

            // Clamping makes the equality check exact. For example, with cooldown 5, current 4.9
            // and delta 0.2, min(5, 5.1) gives 5 and the pad turns ready. With a cooldown of 0,
            // the pad turns ready on its first activated Refresh.
            currentCooldown = Mathf.Min(cooldown, currentCooldown + delta);
            if (currentCooldown == cooldown)
            {
                isHealingReady = true;
                currentCooldown = 0;
                
                ShowHealingStatus();
            }
        }

        private void ShowHealingStatus()
        {
            // Only the server broadcasts, so on a client this call does nothing and the visuals
            // change only through the RPCs.
            if (IsServer)
            {
                ClientRpcSyncHealingStatus(isHealingReady);
            }
        }

        [ObserversRpc]
        private void ClientRpcSyncHealingStatus(bool isHealingReady)
        {
            DoShowHealingStatus(isHealingReady);
        }

        protected override void OnDetectTriggerStay(Collider collider,
            IEntityColliderDetector collisionDetector)
        {
            if (!isHealingReady)
            {
                return;
            }

            // Only a collider with a detector whose actor is attackable qualifies. An entity that
            // cannot take heal leaves the pad ready.
            if (collider.TryGetComponent(out IEntityColliderDetector detector) &&
                detector.GetActor().TryGetComponent(out IArenaAttackableEntity entity))
            {
                if (!entity.CanTakeHeal())
                {
                    return;
                }
                
                // Readiness is cleared before the heal, so later trigger-stay calls cannot heal
                // again until the next cooldown ends.
                isHealingReady = false;
                ShowHealingStatus();
                HealTarget(entity);
            }
        }

        private void HealTarget(IArenaAttackableEntity entity)
        {
            // For example, healingPercent 20 on an entity with 500 max HP gives 100, and
            // AmplifyHeal may then scale that amount before the event is posted.
            float fromPercentHeal = (healingPercent / 100)*entity.GetMaxHp();
            float healAmount = entity.AmplifyHeal(fromPercentHeal);
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeHeal,new TakeHealData(this,entity as IArenaEntity,healAmount));
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.ShowGameVfx,new ShowVfxData(healingPointTriggerVfxId,Transform.Position,Quaternion.identity));
        }

        public override bool CanBeTargeted()
        {
            return false;
        }
    }
}
