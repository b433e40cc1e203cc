/*
 * Base networked projectile on FishNet. The server fills ProjectileData through
 * LoadProjectileData, then Initialize places the projectile and loads its model. Each active
 * Refresh counts the lifetime down in milliseconds and removes the projectile at zero. When
 * syncing to a connection, only the projectile data ID and the source travel in the target RPC;
 * the client resolves the full data from the content provider before loading graphics and
 * collider. Subclasses use CurrentSpeed, RaiseDie and the onDie event to move and to report
 * removal.
 */
using Cysharp.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaProjectile : ArenaEntity, IArenaProjectile
    {
        public event ProjectileEvent onDie;

        public int CurrentSpeed { get; protected set; }
        public int CurrentLifeTime { get; protected set; }
        public IProjectileData ProjectileData { get; protected set; }
        public IArenaEntity Source => source;

        protected ArenaEntity source;

        protected ProjectileSyncData CreateProjectileSyncData()
        {
            return new ProjectileSyncData
            {
                id = ID,
                tag = Tag,
                isActivated = IsActivated,
                name = Name,
                projectileDataId = ProjectileData.ID,
                source = source
            };
        }

        /// <summary>
        /// Runs on the server for one connection, and the client receives the data through the
        /// target RPC below.
        /// </summary>
        protected override void ServerSyncData(NetworkConnection connection)
        {
            TargetRpcSyncProjectileData(connection, CreateProjectileSyncData());
        }

        [TargetRpc]
        void TargetRpcSyncProjectileData(NetworkConnection connection, ProjectileSyncData data)
        {
            ApplySyncEntityData(data);
            ApplySyncProjectileData(data);
        }

        void ApplySyncProjectileData(ProjectileSyncData data)
        {
            // Only the ID is sent, so the client must find the same data in its content provider.
            // The graphic and collider are then built from that local copy.
            ProjectileData = AContentProvider.Instance.GetProjectileData(data.projectileDataId);
            source = data.source;
            InitializeGraphic();
            ApplyColliderData(ProjectileData.ColliderSize);
        }

        protected void InitializeGraphic()
        {
            Debug.Log("Initialize graphic " + ProjectileData.ModelCode);
            LoadGraphic(
                ProjectileData.ModelCode,
                ProjectileData.AnimatorCode,
                1,
                ProjectileData.GraphicPositionOffset,
                ProjectileData.GraphicRotationOffset);
        }

        /// <summary>
        /// The new model stays inactive until its parenting, offsets and animator are set. The old
        /// Model is destroyed only after the new one is ready, so a null or failed load leaves the
        /// current graphic in place.
        /// </summary>
        protected override async Task DoLoadGraphic(string modelPath, string animatorPath, int skinId, Vector3 graphicPositionOffset, Quaternion graphicRotationOffset)
        {
            try
            {
                var model = await ResourceLoader.LoadProjectileModel(modelPath);
                if(model == null)
                {
                    return;
                }

                var modelClone = Instantiate(model, transform.position, transform.rotation);
                modelClone.transform.SetParent(graphicHolder);
                modelClone.transform.SetLocalPositionAndRotation(graphicPositionOffset, graphicRotationOffset);
                modelClone.SetActive(false);

                RuntimeAnimatorController animatorData = null;
                if (!string.IsNullOrEmpty(animatorPath))
                {
                    animatorData = await ResourceLoader.LoadAnimator(animatorPath);
                }

                modelClone.TryGetComponent<UnityEngine.Animator>(out UnityEngine.Animator modelAnimator);
                // An Animator component is added only when a controller was loaded and the model
                // has none. With no animator path, SetAnimator receives a null controller.
                if (animatorData != null && modelAnimator == null)
                {
                    modelAnimator = modelClone.AddComponent<UnityEngine.Animator>();
                }

                Animator.SetAnimator(modelAnimator, animatorData);

                InitGraphic(modelClone);

                if (Model != null)
                {
                    Destroy(Model);
                }
                Model = modelClone;

                Model.SetActive(true);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public override void Initialize(Vector3 position, Quaternion rotation)
        {
            base.Initialize(position, rotation);
            // InitializeGraphic reads ProjectileData, so LoadProjectileData has to run before
            // Initialize.
            InitializeGraphic();
        }

        public virtual void LoadProjectileData(IProjectileData projectileData)
        {
            ProjectileData = projectileData;
            SetName(projectileData.Name);
            SetObjectTag(projectileData.Tag);
            LoadAdditionalData(projectileData.AdditionalData);
            ApplyColliderData(projectileData.ColliderSize);
        }

        public virtual void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalDatas) 
        {
            
        }

        public override void Refresh(float delta)
        {
            if (!IsActivated)
            {
                return;
            }

            // Delta is in seconds and lifetime is in milliseconds, so 200 ms minus a 0.02 s frame
            // leaves 180. A lifetime that was never set stays 0, and the first active refresh
            // removes the projectile.
            CurrentLifeTime = (int)Mathf.Max(CurrentLifeTime - delta * 1000, 0);
            if (CurrentLifeTime == 0)
            {
                SetRemoved();
                return;
            }
        }

        public virtual void SetCurrentLifeTime(int lifeTime)
        {
            CurrentLifeTime = lifeTime;
        }

        public virtual void SetCurrentSpeed(int speed)
        {
            CurrentSpeed = speed;
        }

        protected virtual void RaiseDie()
        {
            onDie?.Invoke(this);
        }

        public virtual void SetSource(IArenaEntity source)
        {
            // A source that is not an ArenaEntity is stored as null. On the server, the result is
            // also sent to all observers so that clients hold the same source.
            this.source = source as ArenaEntity;
            if (IsServer)
            {
                ClientRpcSetSource(this.source);
            }
        }

        [ObserversRpc]
        void ClientRpcSetSource(ArenaEntity source)
        {
            this.source = source;
        }
    }
}
