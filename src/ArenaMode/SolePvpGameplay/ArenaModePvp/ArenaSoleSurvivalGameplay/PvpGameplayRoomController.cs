/*
 * Sets up and runs one sole-survival PvP room on top of ArenaRoomController. PrepareRoom registers
 * the creator services, initializes the UI manager and waits for it, then runs the base
 * preparation. GameLoop fetches match info from the API, copies it into ArenaSoleGameData, passes
 * it to the game controller and waits five seconds after the match finishes before returning the
 * result. ValidateToken checks a connecting player's token against the current match, so it relies
 * on gameData set by GameLoop.
 */
using ArenaMode.CoreGameplay;
using Cysharp.Threading.Tasks;
using FishNet.Managing;
using FishNet.Transporting;
using FishNet.Transporting.Tugboat;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class PvpGameplayRoomController : ArenaRoomController
    {
        [SerializeField]
        private ScriptableGameData fakeGameData;
        [SerializeField]
        protected PvpGameplayUIManager uiManager;

        protected override async Task PrepareRoom()
        {
            // Each creator is registered in ArenaServiceLocator under its interface type, before
            // the UI setup and before base.PrepareRoom runs.
            ArenaServiceLocator.Register<ISpellCreator>(new ArenaSpellCreator());
            ArenaServiceLocator.Register<IEntityCreator>(new ArenaEntityCreator());
            ArenaServiceLocator.Register<IEquipmentCreator>(new ArenaEquipmentCreator());
            ArenaServiceLocator.Register<IBuffCreator>(new ArenaBuffCreator());
            ArenaServiceLocator.Register<IVfxCreator>(new ArenaVfxCreator());
            ArenaServiceLocator.Register<ISpellIndicatorCreator>(new SpellIndicatorCreator());
            ArenaServiceLocator.Register<ISfxCreator>(new ArenaSfxCreator());
            ArenaServiceLocator.Register<IBotScriptCreator>(new ArenaBotScriptCreator());
            ArenaServiceLocator.Register<PowerUpCreator>(new PowerUpCreator());

            // Skipped when no UI manager is assigned or it is already initialized, so a repeat
            // PrepareRoom does not initialize it again.
            if (uiManager != null && !uiManager.IsInitialized)
            {
                uiManager.Initialize();
                // Polls each frame until the manager's UIFrame reports Initialized.
                await UniTask.WaitUntil(() => uiManager.IsInitialized);
            }

            await base.PrepareRoom();
        }

        protected override async Task<IGameResult> GameLoop(int gameId)
        {
            gameData = await GetGameData(gameId);

            // Finishes only when the game controller reports the match finished, and returns that
            // result.
            var finishData = await gameController.StartGame(gameData);

            // Keeps the room alive for 5000 ms after the match ends before handing back the
            // result.
            await UniTask.Delay(5000);

            return finishData;
        }

        /// <summary>
        /// Copies the match info field by field into a new ArenaSoleGameData; a failing API call is
        /// logged and rethrown, so GameLoop fails with it.
        /// </summary>
        private async Task<IGameData> GetGameData(int id)
        {
            try
            {
                var matchData = await APIManager.Data.ArenaViewModel.GetMatchInfo(id);

                var data = new ArenaSoleGameData();
                data.id = matchData.id;
                data.mode = matchData.mode;
                data.instance_host = matchData.instance_host;
                data.instance_port = matchData.instance_port;
                data.is_over = matchData.is_over;
                data.players = matchData.players;
                data.betting_rewards = matchData.betting_rewards;

                return data;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                throw ex;
            }
        }

        public override async Task<AuthenticatorExecuteResult> ValidateToken(string token)
        {
            // Starts as an invalid result with user id -1, which is what is returned when the API
            // gives back null.
            int userId = -1;
            var isValid = true;

            // Validates against gameData.GameId, so gameData must already hold the current match.
            var data = await APIManager.Data.ArenaViewModel.ValidateToken(token, gameData.GameId);
            if (data == null)
            {
                isValid = false;
            }
            else
            {
                userId = data.user_id;
                isValid = true;
            }

            return new AuthenticatorExecuteResult(isValid, userId);
        }
    }
}
