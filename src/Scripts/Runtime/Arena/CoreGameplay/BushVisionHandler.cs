/*
 * Tracks on the server whether an arena entity is hidden in bushes and which other entities may
 * still see it, and mirrors that state to clients through FishNet RPCs. EnterBush and ExitBush
 * count overlapping bushes, and TemporaryRevealedAll starts a countdown that Update ticks down. A
 * child trigger detector made by SetUpBushVision reports nearby colliders, so this handler adds or
 * removes its owner's ID on other entities' EntityIdsCanSee lists. State changes call SyncVision,
 * and clients store the received copy and post EntityBushVisionChange. On the local hero's client
 * the detector also fades nearby grass props.
 */
using System;
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Serializing;
using FishNet.Transporting;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [RequireComponent(typeof(IArenaEntity))]
    public class BushVisionHandler : NetworkBehaviour, IEntityBushVision
    {
        /// <summary>
        /// Server-side count of bushes the entity currently overlaps; IsInBush on the server is
        /// true while it is above zero, so overlapping bushes stack.
        /// </summary>
        [SerializeField]
        private int numberOfBush;

        /// <summary>
        /// Seconds of forced reveal left on the server; the entity counts as revealed while this is
        /// above zero.
        /// </summary>
        [SerializeField]
        private float revealTimeOut;

        /// <summary>
        /// Client-side copies of the server's in-bush and revealed state, written only by
        /// OnClientSyncVision.
        /// </summary>
        private bool isInBush;
        private bool isRevealed;
        /// <summary>
        /// Once set by Disable, EnterBush, ExitBush and the reveal countdown do nothing, though
        /// TemporaryRevealedAll and the see-list methods still run.
        /// </summary>
        private bool isDisable;

        public IArenaEntity OwnerEntity { get; private set; }

        /// <summary>
        /// The server derives the value from the bush counter, while clients return the last synced
        /// value.
        /// </summary>
        public bool IsInBush
        {
            get
            {
                if (!IsServer)
                {
                    return isInBush;
                }
                return numberOfBush > 0;
            }
        }

        public bool IsRevealed
        {
            get
            {
                if (!IsServer)
                {
                    return isRevealed;
                }
                return revealTimeOut > 0f;
            }
        }

        /// <summary>
        /// IDs of entities whose vision detector overlaps this entity; on clients the whole list is
        /// replaced by the synced one.
        /// </summary>
        [field: SerializeField]
        public List<int> EntityIdsCanSee { get; protected set; } = new List<int>();

        private BushVisionDetector bushVisionDetector;
        /// <summary>
        /// Entities whose see-lists hold this owner's ID, kept so ClearAllSeeableEntities can take
        /// the ID back out.
        /// </summary>
        private List<IArenaEntity> seeableEntities = new List<IArenaEntity>();
        /// <summary>
        /// Trigger-stay callbacks repeat while a collider remains inside, so only the first stay
        /// for a collider is processed until it exits or the list is cleared.
        /// </summary>
        private List<Collider> stayingColliders = new List<Collider>();

        private bool isLocalHeroOwner;

        public override void Awake()
        {
            OwnerEntity = GetComponent<IArenaEntity>();
            // The listener registered here is removed in OnDestroy.
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.OnSetLocalHero, OnLocalHeroSet);
        }

        private void OnDestroy()
        {
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.OnSetLocalHero, OnLocalHeroSet);
        }

        void OnLocalHeroSet(object obj)
        {
            IArenaEntity arenaEntity = (ArenaHero)obj;
            isLocalHeroOwner = arenaEntity == OwnerEntity;
        }

        private void Update()
        {
            if (!IsServer)
            {
                return;
            }
            RevealTimeoutUpdate();
        }

        private void RevealTimeoutUpdate()
        {
            if (isDisable)
            {
                return;
            }
            if (!IsServer)
            {
                return;
            }
            // Skipping at zero stops SyncVision from being sent every frame once the reveal has
            // ended.
            if (revealTimeOut == 0f)
            {
                return;
            }
            // Clamping lets the timer hit exactly zero, e.g. 0.01 left minus a 0.016 frame gives
            // 0, which triggers one final sync.
            revealTimeOut = Mathf.Max(0f, revealTimeOut - Time.deltaTime);
            if (revealTimeOut == 0f)
            {
                SyncVision();
            }
        }

        /// <summary>
        /// An entity is visible if it is outside bushes, revealed, or the viewer's ID is listed;
        /// e.g. in a bush, not revealed, list [5]: viewer 5 sees it, viewer 7 does not.
        /// </summary>
        public bool CanBeSeen(IArenaEntity arenaEntity)
        {
            return !IsInBush || IsRevealed || EntityIdsCanSee.Contains(arenaEntity.ID);
        }

        public void EnterBush()
        {
            if (isDisable)
            {
                return;
            }
            if (!IsServer)
            {
                return;
            }
            numberOfBush++;
            SyncVision();
        }

        public void ExitBush()
        {
            if (isDisable)
            {
                return;
            }
            if (!IsServer)
            {
                return;
            }
            numberOfBush--;
            SyncVision();

            // Once the counter drops to zero, the owner's ID is taken off every entity it had
            // registered on.
            if (!IsInBush)
            {
                ClearAllSeeableEntities();
            }
        }

        private void ClearAllSeeableEntities()
        {
            if (seeableEntities.Count == 0)
            {
                return;
            }

            for (var i = 0; i < seeableEntities.Count; i++)
            {
                if (seeableEntities[i] != null)
                {
                    seeableEntities[i].BushVisionHandler.RemoveEntityCanSee(OwnerEntity.ID);
                }
            }

            seeableEntities.Clear();
            // Clearing the staying colliders makes the next stay callback for each one run again
            // and re-register the owner.
            stayingColliders.Clear();
        }

        public void TemporaryRevealedAll(float time)
        {
            // The timer is only extended: with 2 s left, a call with 1 is ignored and a call with
            // 3 sets it to 3.
            if (revealTimeOut < time)
            {
                revealTimeOut = time;
                SyncVision();
            }
        }

        public void AddEntityCanSee(int entityId)
        {
            // Duplicates are ignored, so SyncVision is sent only when the list really changes.
            if (EntityIdsCanSee.Contains(entityId))
            {
                return;
            }

            Debug.Log($"{OwnerEntity.ID} add entity can see: {entityId}");
            EntityIdsCanSee.Add(entityId);
            SyncVision();
        }

        public void RemoveEntityCanSee(int entityId)
        {
            if (!EntityIdsCanSee.Contains(entityId))
            {
                return;
            }

            Debug.Log($"{OwnerEntity.ID} remove entity can see: {entityId}");
            EntityIdsCanSee.Remove(entityId);
            SyncVision();
        }

        /// <summary>
        /// On a host both branches run; the server broadcasts to all observers, and a client asks
        /// the server for a copy sent back only to its own connection.
        /// </summary>
        public void SyncVision()
        {
            if (IsServer)
            {
                ObserverRpcSyncVisionData(new BushVisionSyncData()
                {
                    isInBush = IsInBush,
                    isTemporaryReveal = IsRevealed,
                    entityIdCanSee = EntityIdsCanSee
                });
            }
            if (IsClient)
            {
                ServerRpcSyncVision(LocalConnection);
            }
        }

        /// <summary>
        /// Ownership is not required, so any client can ask for the current state of any entity.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        private void ServerRpcSyncVision(NetworkConnection connection)
        {
            TargetRpcSyncVision(connection, new BushVisionSyncData()
            {
                isInBush = IsInBush,
                isTemporaryReveal = IsRevealed,
                entityIdCanSee = EntityIdsCanSee
            });
        }

        [TargetRpc]
        private void TargetRpcSyncVision(NetworkConnection connection, BushVisionSyncData bushVisionSyncData)
        {
            if (this.LocalConnection != connection)
            {
                return;
            }
            OnClientSyncVision(bushVisionSyncData);
        }

        [ObserversRpc]
        private void ObserverRpcSyncVisionData(BushVisionSyncData syncVisionData)
        {
            OnClientSyncVision(syncVisionData);
        }

        private void OnClientSyncVision(BushVisionSyncData data)
        {
            isInBush = data.isInBush;
            isRevealed = data.isTemporaryReveal;
            // The list reference is replaced by the received one rather than merged.
            EntityIdsCanSee = data.entityIdCanSee;
            Debug.Log("client bush vision changed");
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityBushVisionChange, this);
        }

        public virtual void Disable()
        {
            isDisable = true;
        }

        public virtual void SetUpBushVision(float range)
        {
            // The detector is a child at the entity's local origin, so it moves with the entity.
            var visionDetectorObj = new GameObject("Bush Vision Detector", typeof(BushVisionDetector));
            visionDetectorObj.transform.parent = transform;
            visionDetectorObj.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);

            bushVisionDetector = visionDetectorObj.GetComponent<BushVisionDetector>();
            bushVisionDetector.SetUp(range);
            // Assignment replaces any earlier callbacks, so calling setup again rebinds the
            // handlers to the new detector.
            bushVisionDetector.onTriggerStay = OnVisionTriggerStay;
            bushVisionDetector.onTriggerExit = OnVisionTriggerExit;
        }

        private void OnVisionTriggerStay(Collider collider)
        {
            if (stayingColliders.Contains(collider))
            {
                return;
            }

            stayingColliders.Add(collider);

            if (IsServer)
            {
                // The collider is resolved through its IEntityColliderDetector to the actor's
                // IArenaEntity; the owner itself and entities without a vision handler are
                // skipped.
                if (!collider.TryGetComponent<IEntityColliderDetector>(out var colliderDetector))
                {
                    return;
                }
                if (!colliderDetector.GetActor().TryGetComponent<IArenaEntity>(out var entity))
                {
                    return;
                }
                if (entity == OwnerEntity)
                {
                    return;
                }
                if (entity.BushVisionHandler == null)
                {
                    return;
                }
                if (!seeableEntities.Contains(entity))
                {
                    seeableEntities.Add(entity);
                }
                // Adds the owner's ID to the other entity's list, so the owner can see that entity
                // even while it is in a bush.
                entity.BushVisionHandler.AddEntityCanSee(OwnerEntity.ID);
            }

            if (IsClient)
            {
                // Grass is faded only on the client whose local hero owns this handler, and only
                // for colliders tagged ArenaBushGrass that carry a GrassBushProp.
                if (collider.tag.Equals("ArenaBushGrass") && isLocalHeroOwner && collider.TryGetComponent<GrassBushProp>(out var tallGrass))
                {
                    tallGrass.ReduceVisible();
                }
            }
        }

        private void OnVisionTriggerExit(Collider collider)
        {
            // Removing first lets a later stay event for the same collider be processed again; the
            // entity stays in seeableEntities after exiting.
            stayingColliders.Remove(collider);
            if (IsServer)
            {
                if (!collider.TryGetComponent<IEntityColliderDetector>(out var colliderDetector))
                {
                    return;
                }
                if (!colliderDetector.GetActor().TryGetComponent<IArenaEntity>(out var entity))
                {
                    return;
                }
                if (entity == OwnerEntity)
                {
                    return;
                }
                if (entity.BushVisionHandler == null)
                {
                    return;
                }

                entity.BushVisionHandler.RemoveEntityCanSee(OwnerEntity.ID);
            }

            if (IsClient)
            {
                if (collider.tag.Equals("ArenaBushGrass") && isLocalHeroOwner && collider.TryGetComponent<GrassBushProp>(out var tallGrass))
                {
                    // Mirrors the stay handler, restoring the grass faded when the local hero's
                    // detector first touched it.
                    tallGrass.RestoreVisible();
                }
            }
        }
    }
}
