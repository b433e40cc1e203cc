/*
 * InitializeVfx must run before Show, because Show and the lifetime countdown both read VfxData.
 * Show attaches the object to an entity and loads its graphic asynchronously. Update ticks the
 * lifetime down and calls Hide at zero, which despawns networked effects on the server and
 * destroys local ones.
 */
using System;
using FishNet;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class DefaultVfxHandler : MonoBehaviour, IArenaVfxHandler
    {
        [SerializeField] private Transform graphicHolder;

        private bool isShowing;

        public float CurrentLifeTime { get; protected set; }
        public IArenaVfxData VfxData { get; protected set; }
        public Transform GraphicHolder => graphicHolder != null ? graphicHolder : transform;
        public GameObject Model { get; protected set; }

        private void Update()
        {
            Refresh(Time.deltaTime);
        }

        public void InitializeVfx(IArenaVfxData vfxData)
        {
            VfxData = vfxData;
            CurrentLifeTime = vfxData.LifeTime;
        }

        public void Show(IArenaEntity attachEntity)
        {
            isShowing = true;
            if (attachEntity != null)
            {
                // Prefers the configured bone and falls back to the entity root; zeroing the local
                // pose puts the effect exactly on that point.
                var attachTransform = string.IsNullOrEmpty(VfxData.AttachBoneName) ? null : attachEntity.FindModelBone(VfxData.AttachBoneName);
                if (attachTransform == null)
                {
                    attachTransform = attachEntity.Transform.GetTransform();
                }
                transform.SetParent(attachTransform);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
            LoadGraphic(VfxData.GraphicPath);
        }

        private async void LoadGraphic(string graphicPath)
        {
            try
            {
                var graphic = await ResourceLoader.LoadVfx(graphicPath);
                // Hide may run while the asset is still loading; in that case the loaded graphic
                // is discarded.
                if (graphic == null || !isShowing)
                {
                    return;
                }
                Model = Instantiate(graphic, GraphicHolder);
                Model.transform.localPosition = VfxData.GraphicPositionOffset;
                Model.transform.localRotation = VfxData.GraphicRotationOffset;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public void Hide()
        {
            // This guard makes Hide idempotent, which matters because both Refresh and outside
            // callers can reach it.
            if (!isShowing)
            {
                return;
            }
            isShowing = false;

            // Networked effects are despawned only by the server; on a client the call just marks
            // the effect hidden and leaves removal to the server.
            if (VfxData != null && VfxData.UseNetwork)
            {
                if (InstanceFinder.IsServer)
                {
                    InstanceFinder.ServerManager.Despawn(gameObject);
                }
                return;
            }
            Destroy(gameObject);
        }

        public void Refresh(float delta)
        {
            // A LifeTime of 0 or less means the effect never expires on its own. Example: LifeTime
            // 2 counts from 2 to 0 over two seconds of frames, then hides.
            if (!isShowing || VfxData == null || VfxData.LifeTime <= 0)
            {
                return;
            }
            CurrentLifeTime = Mathf.Max(0, CurrentLifeTime - delta);
            if (CurrentLifeTime == 0)
            {
                Hide();
            }
        }

        public void FixedRefresh(float fixedDelta)
        {
        }

        public void LateRefresh(float lateDelta)
        {
        }
    }
}
