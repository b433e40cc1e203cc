/*
 * Turns PlayGameSfx events into sound effects on observing clients. The server's listener forwards
 * each event through an observers RPC. Each receiving client looks up the sfx data by id, creates
 * a handler at the event position, passes it to the event's callback and then plays it. The
 * listener is registered in Awake and removed in OnDestroy.
 */
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CoreGameplayEventSfxService : NetworkBehaviour
    {
        public override void Awake()
        {
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.PlayGameSfx, OnPlayGameSfx);
        }

        protected virtual void OnDestroy()
        {
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.PlayGameSfx, OnPlayGameSfx);
        }

        protected virtual void OnPlayGameSfx(object obj)
        {
            // The payload must be a PlaySfxData; any other type makes this cast throw.
            PlaySfxData playSfxData = (PlaySfxData) obj;

            // Only the server broadcasts; on a client that is not the server, the event stops
            // here.
            if (IsServer)
            {
                ClientRpcPlayGameSfx(playSfxData);
            }
        }

        [ObserversRpc]
        private void ClientRpcPlayGameSfx(PlaySfxData playSfxData)
        {
            // An empty id, a missing sfx entry or a failed handler creation each end the call
            // silently.
            if(string.IsNullOrEmpty(playSfxData.sfxId)) return;

            IArenaSfxData arenaSfxData = AContentProvider.Instance.GetSfxData(playSfxData.sfxId);
            if (arenaSfxData == null)
            {
                return;
            }

            IArenaSfxHandler arenaSfxHandler =
                ArenaServiceLocator.GetService<ISfxCreator>().CreateSfxHandler(arenaSfxData.Controller, playSfxData.position);
            if (arenaSfxHandler == null)
            {
                return;
            }
        
            // The callback receives the handler before Play starts.
            playSfxData.createdSfxHandler?.Invoke(arenaSfxHandler);
            arenaSfxHandler.Play(arenaSfxData, playSfxData.attachTarget);
        }
    }
}
