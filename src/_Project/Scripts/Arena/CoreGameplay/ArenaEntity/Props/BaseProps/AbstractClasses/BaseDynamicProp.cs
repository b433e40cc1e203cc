/*
 * Base for map props that exist as networked entities. A prop is set up in one of two ways.
 * InitializeProp stores the skin, loads prop data and then builds the graphic. A server snapshot,
 * sent by targeted RPC to one connection, looks the data up by id and restores skin, team, graphic
 * and collider. Graphic loading picks a skin-specific model and swaps out the old one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BaseDynamicPropSyncData : BaseArenaEntitySyncData
    {
        public string propDataId;
        public int skinId;
        public ArenaTeam team;
    }
    
    public class BaseDynamicProp : ArenaEntity, IDynamicMapProp
    {
        public bool Walkable { get; protected set; }
        public bool PreventBulletGoThrough { get; protected set; }
        public int SelectedSkinId { get; protected set; }
        public IMapPropData PropData { get; protected set; }
        public ArenaTeam Team { get; protected set; }

        protected override void CheckAndRequestSyncData()
        {
            // A client that already has prop data from local setup skips the request; the host
            // always goes through the base request.
            if (PropData != null && !IsHost)
            {
                return;
            }
            
            base.CheckAndRequestSyncData();
        }

        protected override void ServerSyncData(NetworkConnection connection)
        {
            TargetRpcSyncPropData(connection, CreatePropSyncData());
        }

        [TargetRpc]
        private void TargetRpcSyncPropData(
            NetworkConnection connection, BaseDynamicPropSyncData data)
        {
            ApplySyncEntityData(data);
            ApplySyncPropData(data);
        }

        protected void ApplySyncPropData(BaseDynamicPropSyncData data)
        {
            PropData = AContentProvider.Instance.GetMapPropData(data.propDataId);
            SelectedSkinId = data.skinId;
            SetTeam(data.team);
            InitializeGraphic();
            // Runs after PropData is replaced, since the ApplyColliderData override reads
            // PropData.Walkable.
            ApplyColliderData(PropData.ColliderSize);
        }

        public override void ApplyColliderData(IColliderSize colliderSize)
        {
            base.ApplyColliderData(colliderSize);
            
            if (EntityCollider is LevelPropColliderController propColliderController)
            {
                // A walkable prop gets a trigger collider, so units pass through it instead of
                // being blocked.
                propColliderController.PropCollider.isTrigger = PropData.Walkable;
            }
        }

        protected BaseDynamicPropSyncData CreatePropSyncData()
        {
            return new BaseDynamicPropSyncData()
            {
                id = ID,
                tag = Tag,
                isActivated = IsActivated,
                team = Team,
                name = Name,
                skinId = SelectedSkinId,
                propDataId = PropData.ID
            };
        }
        
        public virtual void InitializeProp(IMapPropData propData, int skinId)
        {
            // Skin is stored first because InitializeGraphic reads SelectedSkinId; LoadPropData
            // must also run before it, as the graphic comes from PropData.
            SelectedSkinId = skinId;
            
            LoadPropData(propData);
            
            InitializeGraphic();
        }

        protected virtual void InitializeGraphic()
        {
            LoadGraphic(PropData.ModelCode, PropData.AnimatorCode, SelectedSkinId,
                 PropData.GraphicPositionOffset, PropData.GraphicRotationOffset);
        }

        public virtual void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalDatas)
        {
            
        }

        public virtual void LoadPropData(IMapPropData propData)
        {
            // Assigned before ApplyColliderData below, whose override reads PropData;
            // LoadAdditionalData runs last so subclasses see the rest already loaded.
            PropData = propData;
            Walkable = propData.Walkable;
            PreventBulletGoThrough = propData.PreventBulletGoThrough;
            
            SetObjectTag(propData.Tag);
            SetObjectLayer(propData.ObjectLayer.LayerIndex);
            ApplyColliderData(PropData.ColliderSize);
            LoadAdditionalData(PropData.AdditionalData);
        }

        protected override async Task DoLoadGraphic
            (string modelPath, string animatorPath, int skinId, Vector3 graphicPositionOffset, Quaternion graphicRotationOffset)
        {
            try
            {
                // The skin id is appended as at least two digits: model path "crate" with skin 3
                // loads "crate_03", and skin 12 loads "crate_12".
                var modelPrefab = await ResourceLoader.LoadLevelPropModel(modelPath + "_" + skinId.ToString("00"));

                RuntimeAnimatorController animatorController = null;
                
                if (!string.IsNullOrEmpty(animatorPath))
                {
                    animatorController = await ResourceLoader.LoadAnimator(animatorPath);
                }
                
                var newModel = Instantiate(modelPrefab, graphicHolder);
                
                newModel.transform.SetLocalPositionAndRotation(graphicPositionOffset, graphicRotationOffset);
                
                newModel.TryGetComponent(out Animator modelAnimator);

                // A controller needs an Animator to run on, so one is added when the model prefab
                // has none; with no controller, the model's own Animator, or null, is passed on as
                // is.
                if (animatorController != null && modelAnimator == null)
                {
                    modelAnimator = newModel.AddComponent<Animator>();
                }
                
                Animator.SetAnimator(modelAnimator, animatorController);
                
                InitGraphic(newModel);
                
                // The old model is destroyed only after the new one is set up, so the prop keeps
                // its previous graphic while loading.
                if (Model != null)
                {
                    Destroy(Model);
                }
                
                Model = newModel;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        
        public virtual bool CanBeTargeted() => false;
        
        public virtual void SetTeam(ArenaTeam team)
        {
            Team = team;
            if (IsServer)
            {
                // BufferLast keeps the latest team call on the server so clients that start
                // observing later still receive it.
                ClientRpcSetTeam(team);
            }
        }
        
        [ObserversRpc(BufferLast = true)]
        private void ClientRpcSetTeam(ArenaTeam team)
        {
            Team = team;
        }
    }
}
