/*
 * Sets up the networked level and serves map queries during a sole PvP match. When the level is
 * initialized, the server turns each prop placeholder under the map object into a spawned entity,
 * and clients then destroy their own copies of those placeholders. A client that starts late asks
 * the server through a ServerRpc, and the server answers with a TargetRpc that runs the same
 * client cleanup. The controller also hands out spawn points in turn, and it refreshes the
 * pathfinding graph where a dynamic prop died. The death listener is registered in Awake and
 * removed in OnDestroy.
 */
using ArenaMode.CoreGameplay;
using Cysharp.Threading.Tasks;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Object;
using Pathfinding;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    public class ArenaPvpMapController : NetworkBehaviour {
        [SerializeField] private MapObjectController mapObject;
        [SerializeField] private AstarPath astarPath;
        /// <summary>
        /// Next spawn point to return; GetSpawnPoint wraps it back to 0.
        /// </summary>
        private int nextSpawnPointIndex;
        
        private void OnDestroy() {
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
        }
        
        /// <summary>
        /// The collider bounds are read before the nine end-of-frame yields, so the graph update
        /// covers the area the prop filled when it died. The update goes to the global
        /// AstarPath.active, not to the serialized astarPath field.
        /// </summary>
        private async void OnCharacterDie(object obj) {
            // The event data must be CharacterDieData or the cast throws; victims that are not
            // dynamic props are ignored.
            var dynamicProp = ((CharacterDieData)obj).victim as BaseDynamicProp;
            if (dynamicProp == null) return;
            var victimBound = dynamicProp.EntityCollider.ColliderDetector.GetCollider().bounds;
            GraphUpdateObject guo = new(victimBound);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            AstarPath.active.UpdateGraphs(guo);
        }

        public override void Awake() {
            base.Awake();
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
        }

        public override void OnStartClient() {
            base.OnStartClient();
            // Sends this client's own connection so the server knows which client to answer.
            ServerRpcRequestSyncData(LocalConnection);
        }

        /// <summary>
        /// RequireOwnership = false lets any client call this, even though no client owns the map
        /// object.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        private void ServerRpcRequestSyncData(NetworkConnection connection) {
            TargetRpcSyncData(connection);
        }

        /// <summary>
        /// Runs only on the client of the given connection, so one late joiner is cleaned up
        /// without touching the others.
        /// </summary>
        [TargetRpc]
        private void TargetRpcSyncData(NetworkConnection connection) {
            DoClientInitialize();
        }
        
        /// <summary>
        /// Round robin: with 3 spawn points, calls return indices 0, 1, 2, 0, ... The wrap is
        /// checked before reading, so an empty SpawnPoints array makes the index access throw.
        /// </summary>
        public Transform GetSpawnPoint() {
            if (nextSpawnPointIndex >= mapObject.SpawnPoints.Length) {
                nextSpawnPointIndex = 0;
            }
            return mapObject.SpawnPoints[nextSpawnPointIndex++];
        }

        /// <summary>
        /// ServerInitializeLevel runs wherever this is called, but the clients are told to clean up
        /// only when IsServer is true.
        /// </summary>
        public void InitializeLevel() {
            ServerInitializeLevel();
            if (IsServer) {
                ClientRpcInitializeLevel();
            }
        }
        
        private void ServerInitializeLevel() {
            var placeHolders = mapObject.transform.GetComponentsInChildren<PropPlaceHolder>();
            if (placeHolders == null) return;

            foreach (var placeHolder in placeHolders) {
                if (placeHolder == null) continue;
                
                CreatePropAt(placeHolder);
            }
        }
        
        /// <summary>
        /// Position, rotation and id are read before Destroy. Unity defers the destruction to the
        /// end of the frame, so propSkinId and TryGetComponent below still work. If the prop data
        /// is missing or creation fails, the method returns early, but the placeholder is still
        /// removed.
        /// </summary>
        private void CreatePropAt(PropPlaceHolder placeHolder) {
            var position = placeHolder.transform.position;
            var rotation = placeHolder.transform.rotation;
            var replaceId = placeHolder.shouldReplacePropId;
            GameObject.Destroy(placeHolder.gameObject);
            
            var propData = AContentProvider.Instance.GetMapPropData(replaceId);
            
            if (propData == null) return;

            var entityCreator = ArenaServiceLocator.GetService<IEntityCreator>();
            var entity = entityCreator.CreateMapProp(propData.EntityLogicController, position, rotation);
            if (entity == null) return;
            
            entity.InitializeProp(propData, placeHolder.propSkinId);
            entity.Initialize(position, rotation);
            entity.SetTeam(ArenaTeam.Neutral);
            entity.SetName(propData.Name);
            
            // Placeholders of the PowerUpDropPlaceHolder subtype give the new entity a drop
            // handler with their power-up ids.
            if (placeHolder.TryGetComponent(out PowerUpDropPlaceHolder holder)) {
                entity.GetContainer().AddComponent<PowerUpDropHandler>().SetPowerUpIds(holder.powerUpIdsShouldDrop);
            }

            AGameController.Instance.AddEntityToManager(entity);
        }

        [ObserversRpc]
        private void ClientRpcInitializeLevel() {
            DoClientInitialize();
        }
        
        /// <summary>
        /// Used by both the broadcast path and the late-join path. It removes the placeholders so
        /// that clients show only the props the server spawned.
        /// </summary>
        private void DoClientInitialize() {
            var placeHolders = mapObject.transform.GetComponentsInChildren<PropPlaceHolder>();
            if (placeHolders == null) return;

            foreach (var placeHolder in placeHolders) {
                if (placeHolder == null) continue;

                Destroy(placeHolder.gameObject);
            }
        }
    }
}
