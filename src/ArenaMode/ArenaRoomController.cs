/*
 * Base class for a room's server-side lifecycle. `StartRoom` awaits `PrepareRoom` and then the
 * subclass's `GameLoop`, stores the result and returns it. `PrepareRoom` registers a server
 * handler for client token broadcasts and a client handler for the server's reply, and `OnDestroy`
 * removes both. An incoming token is checked by the subclass's `ValidateToken`, and the sender
 * always gets a pass/fail reply. A failing connection is disconnected; a passing one gets a fresh
 * network player carrying the validated user id, spawned with that connection as owner.
 */
using System.Threading.Tasks;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Transporting;
using UnityEngine;

namespace ArenaMode
{
    public abstract class ArenaRoomController : MonoBehaviour, ITokenValidator
    {
        [SerializeField]
        protected NetworkManager networkManager;
        [SerializeField]
        protected AGameController gameController;
        [SerializeField]
        private ArenaNetworkPlayer networkPlayerPrefab;

        protected IGameData gameData;

        public IGameResult GameResult { get; private set; }

        public async Task<IGameResult> StartRoom(int gameId)
        {
            await PrepareRoom();
            // `GameResult` stays null until the game loop has finished.
            GameResult = await GameLoop(gameId);
            Debug.Log($"Room finished, game return: {GameResult?.GameReturn}");
            return GameResult;
        }

        protected virtual Task PrepareRoom()
        {
            // Passing false lets the server accept this broadcast from connections that have not
            // authenticated.
            networkManager.ServerManager.RegisterBroadcast<TokenBroadcast>(OnTokenBroadcast, false);
            networkManager.ClientManager.RegisterBroadcast<ResponseBroadcast>(OnResponseBroadcast);
            return Task.CompletedTask;
        }

        protected abstract Task<IGameResult> GameLoop(int gameId);

        public abstract Task<AuthenticatorExecuteResult> ValidateToken(string token);

        /// <summary>
        /// Also guards against the networking reference being unset, for example when it was never
        /// assigned in the inspector.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (networkManager == null)
            {
                return;
            }

            networkManager.ServerManager.UnregisterBroadcast<TokenBroadcast>(OnTokenBroadcast);
            networkManager.ClientManager.UnregisterBroadcast<ResponseBroadcast>(OnResponseBroadcast);
        }

        private async void OnTokenBroadcast(NetworkConnection connection, TokenBroadcast tokenBroadcast, Channel channel)
        {
            var result = await ValidateToken(tokenBroadcast.token);
            // The reply is sent before any disconnect, so a refused client still receives `Passed
            // = false`. The false argument sends it even though the connection is unauthenticated.
            networkManager.ServerManager.Broadcast(connection, new ResponseBroadcast { Passed = result.IsValid }, false);

            if (!result.IsValid)
            {
                Debug.Log($"Connection {connection.ClientId} refused: invalid token");
                connection.Disconnect(false);
                return;
            }

            // A new player object is created for each accepted token.
            var player = Instantiate(networkPlayerPrefab);
            player.PlayerID = result.UserId;
            // Spawning with the connection makes that client the owner of the player object.
            networkManager.ServerManager.Spawn(player.gameObject, connection);
        }

        private void OnResponseBroadcast(ResponseBroadcast responseBroadcast, Channel channel)
        {
            Debug.Log($"Token validation passed: {responseBroadcast.Passed}");
        }
    }
}
