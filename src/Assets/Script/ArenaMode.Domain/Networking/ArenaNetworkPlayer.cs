/*
 * Networked per-player object. On the server, its start and stop hooks report the player joining
 * and leaving to the game controller. Its server RPCs carry the owning client's move, attack and
 * spell input to the server, which forwards them to Delegate tagged with this player's PlayerID;
 * with no Delegate set the input is dropped.
 */
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

namespace ArenaMode
{
    public class ArenaNetworkPlayer : NetworkBehaviour
    {
        /// <summary>
        /// Synced from server to clients, so every copy logs and forwards the ID the server
        /// assigns.
        /// </summary>
        [SyncVar]
        public int PlayerID;

        public ArenaPlayerDelegate Delegate { get; set; }

        public override void OnStartServer()
        {
            base.OnStartServer();
            Debug.Log($"Player {PlayerID} joined");
            AGameController.Instance?.OnPlayerJoin(this);
        }

        public override void OnStopServer()
        {
            base.OnStopServer();
            Debug.Log($"Player {PlayerID} left");
            AGameController.Instance?.OnPlayerLeft(this);
        }

        [Server]
        public void Kick()
        {
            Debug.Log($"Kick player {PlayerID}");
            Owner.Disconnect(true);
        }

        [ServerRpc]
        public void ServerRpcCharacterMove(MoveInputData moveInputData)
        {
            Delegate?.CommandCharacterMove(PlayerID, moveInputData);
        }

        [ServerRpc]
        public void ServerRpcCharacterAttack(AttackInputData attackInputData)
        {
            Delegate?.CommandCharacterAttack(PlayerID, attackInputData);
        }

        [ServerRpc]
        public void ServerRpcCharacterCastSpell(CastSpellInputData castSpellInputData)
        {
            Delegate?.CommandCharacterCastSpell(PlayerID, castSpellInputData);
        }
    }
}
