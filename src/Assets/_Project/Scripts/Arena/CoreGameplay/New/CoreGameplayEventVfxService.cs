/*
 * Shows visual effects in response to the ShowGameVfx gameplay event, with Awake subscribing the
 * handler and OnDestroy removing it. The handler looks the effect up by id and drops the event
 * when the id is empty or unknown. For an effect not marked as networked, the server forwards the
 * request to observing clients by RPC, and each client builds the effect locally. In every other
 * case the effect is built right where the event was raised. DoShowVfx does the actual creation
 * through the IVfxCreator service.
 */
using System;
using FishNet.Object;
using FishNet.Connection;

namespace ArenaMode.CoreGameplay
{
    public class CoreGameplayEventVfxService : NetworkBehaviour
    {
        public override void Awake()
        {
            ArenaNetworkEventManager.coreGameplay.RegisterListener(
                CoreGameplayEventID.ShowGameVfx,
                OnShowGameVfx);
        }

        protected virtual void OnDestroy()
        {
            ArenaNetworkEventManager.coreGameplay.RemoveListener(
                CoreGameplayEventID.ShowGameVfx,
                OnShowGameVfx);
        }

        protected virtual void OnShowGameVfx(object obj)
        {
            // The payload must be a ShowVfxData; any other type makes this cast throw.
            var data = (ShowVfxData)obj;
            
            if (string.IsNullOrEmpty(data.vfxId))
            {
                return;
            }
            
            var vfxData = AContentProvider.Instance.GetVfxData(data.vfxId);

            if (vfxData == null)
            {
                return;
            }

            if (!vfxData.UseNetwork && IsServer)
            {
                var serverTimestamp = TimeUtil.ToTimestampSeconds(DateTime.UtcNow);
                ClientRpcShowVfxData(data, serverTimestamp);
                return;
            }
            
            DoShowVfx(data, vfxData);
        }

        [ObserversRpc]
        private void ClientRpcShowVfxData(ShowVfxData showVfxData, long serverTimestamp)
        {
            var vfxData = AContentProvider.Instance.GetVfxData(showVfxData.vfxId);
            DoShowVfx(showVfxData, vfxData);
        }
        
        private static void DoShowVfx(ShowVfxData showVfxData, IArenaVfxData vfxData)
        {
            var vfxCreator = ArenaServiceLocator.GetService<IVfxCreator>();

            var createdVfx = vfxCreator.CreateVfxHandle(vfxData.ControllerPath, vfxData.UseNetwork, showVfxData.position, showVfxData.rotation);

            if (createdVfx == null)
            {
                return;
            }
            
            createdVfx.InitializeVfx(vfxData);
            showVfxData.createdVfxHandler?.Invoke(createdVfx);
            createdVfx.Show(showVfxData.attachTarget);
        }
    }
}
