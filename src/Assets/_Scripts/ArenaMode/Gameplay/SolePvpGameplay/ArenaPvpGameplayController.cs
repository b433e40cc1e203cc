/*
 * Runs a free-for-all arena match over FishNet. The server moves a state machine from Initialize
 * through WaitForPlayer and BeginPlay to Playing, and then to an ended state, while observers and
 * target RPCs update each client's windows and state. StartGame sets up the map and heroes, then
 * polls each frame until the state becomes SuccessfulEnded or FailedEnded, and returns that state
 * as the result. During play, Update and LateUpdate on the server refresh and prune entities, and
 * the move, attack and spell commands act only in Playing. Each hero death assigns a kill and
 * records a position, and the match ends when one hero is left alive.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using ArenaMode.CoreGameplay;
using Cysharp.Threading.Tasks;
using FishNet.Object;
using Game.UI;
using Doozy.Runtime.Signals;
using Vector3 = UnityEngine.Vector3;
using Signal = Doozy.Runtime.Signals.Signal;

namespace ArenaMode.SolePvpGameplay
{
    /// <summary>
    /// Acts as the ArenaPlayerDelegate for joined players, so their input commands reach the
    /// Command methods at the end of this class. It also overrides the base controller's event
    /// hooks for damage, death, power-ups and bush vision.
    /// </summary>
    public class ArenaPvpGameplayController : CoreGameplayGameController, ArenaPlayerDelegate
    {
        /// <summary>
        /// Assigned on the server in StartGame and on each client in OnReceivedLocalPlayer. The
        /// player list it holds sets the expected player count, and it is where names, heroes and
        /// weapons are looked up.
        /// </summary>
        private ArenaSoleGameData gameData;

        [Space] [SerializeField] private ArenaPlayerManager playerManager;

        [SerializeField]
        private ArenaPvpEntityManager entityManager;

        [SerializeField]
        private ArenaPvpMapController mapController;

        [Space] [SerializeField] 
        private PvpGameplayCameraController cameraController;

        [Space] [SerializeField]
        private DeadZoneEntity deadZoneEntity;
        [Space] [SerializeField]
        private GameState currentState;
        [SerializeField]
        private int currentGameDuration;
        
        /// <summary>
        /// Created fresh on each StartGame call; its GameReturn is filled in when the match ends.
        /// </summary>
        private ArenaPvpGameResult gameResult;
        /// <summary>
        /// Collects finishing positions and kill counts on the server; these are sent to clients at
        /// the end and in state syncs.
        /// </summary>
        private PlayersScoreData scoreData = new PlayersScoreData();
        /// <summary>
        /// Holds the player IDs that sent a ready request, without duplicates, and is compared
        /// against the number of non-bot players.
        /// </summary>
        private List<int> readiedPlayers = new List<int>();
        /// <summary>
        /// Holds the seconds left in the BeginPlay intro; reaching zero starts Playing.
        /// </summary>
        private float currentStartCountdown = 0;
        /// <summary>
        /// Holds the seconds left for players to connect before the match starts anyway.
        /// </summary>
        private float waitForPlayersTime;

        /// <summary>
        /// Called on the server. The IGameData is cast with "as", so any other type leaves gameData
        /// null. The whole setup runs synchronously inside ChangeState(Initialize); after that, the
        /// await only completes once an ended state is reached, either through ChangeToEnd or
        /// through ForceStop.
        /// </summary>
        public override async Task<IGameResult> StartGame(IGameData gameData)
        {
            gameResult = new ArenaPvpGameResult();
            
            this.gameData = gameData as ArenaSoleGameData;
            
            ChangeState(GameState.Initialize);

            // UniTask.WaitUntil checks the condition once per player loop update, so the method
            // returns at the latest one frame after the state changes.
            await UniTask.WaitUntil(() => currentState == GameState.SuccessfulEnded || currentState == GameState.FailedEnded);

            // Returns the enum value cast to int, which lets callers tell a SuccessfulEnded game
            // from a FailedEnded one.
            gameResult.GameReturn = (int) currentState;
            return gameResult;
        }

        private void Update()
        {
            if (IsServer)
            {
                ServerUpdate();
            }
        }

        /// <summary>
        /// Per-frame server work depends on the state: the connect timer runs in WaitForPlayer, the
        /// intro countdown in BeginPlay, and entity refresh in Playing. Other states do nothing
        /// each frame.
        /// </summary>
        [Server]
        private void ServerUpdate()
        {
            switch (currentState)
            {
                case GameState.WaitForPlayer:
                    WaitForPlayerUpdate();
                    break;

                case GameState.BeginPlay:
                    BeginPlayUpdate();
                    break;

                case GameState.Playing:
                    ServerCharacterUpdate();
                    break;
            }
        }

        /// <summary>
        /// Sets the time limit for connecting. If readiness does not move the game to BeginPlay
        /// first, reaching zero starts the intro anyway. This only runs while the state is
        /// WaitForPlayer, so it cannot fire a second time once BeginPlay is entered.
        /// </summary>
        [Server]
        private void WaitForPlayerUpdate()
        {
            waitForPlayersTime = Mathf.Max(0, waitForPlayersTime - Time.deltaTime);
            
            if (waitForPlayersTime == 0)
            {
                ChangeState(GameState.BeginPlay);
            }
        }

        /// <summary>
        /// Counts the intro down and clamps it at zero. Because of the early return at zero,
        /// DoStartPlayingState fires only on the frame when the countdown crosses to zero. For
        /// example, a 6-second countdown with 60 fps frames reaches zero after about 360 frames and
        /// triggers once.
        /// </summary>
        [Server]
        private void BeginPlayUpdate()
        {
            if (currentStartCountdown == 0)
            {
                return;
            }
            
            currentStartCountdown = Mathf.Max(0, currentStartCountdown - Time.deltaTime);

            if (currentStartCountdown == 0)
            {
                DoStartPlayingState();
            }
        }
        
        /// <summary>
        /// Async void with no awaiter, so the 200 ms pause before Playing runs in the background
        /// while Update continues. During that pause the state is still BeginPlay with a countdown
        /// of 0, so nothing else happens.
        /// </summary>
        private async void DoStartPlayingState()
        {
            await UniTask.Delay(System.TimeSpan.FromMilliseconds(200));
            
            ChangeState(GameState.Playing);
        }

        /// <summary>
        /// Iterates from the end, and checks the index again each step, so that it does not index
        /// past the end if the list shrinks during the loop, for example when a refresh leads to an
        /// entity being removed. Entities that are inactive, marked for removal or already removed
        /// are skipped. Entities only become active in StartPlayGame.
        /// </summary>
        [Server]
        private void ServerCharacterUpdate()
        {
            var entities = entityManager.GetEntities();

            for (var i = entities.Count - 1; i >= 0; i--)
            {
                if (i < entities.Count)
                {
                    var entity = entities[i];
                    if (entity != null && entity.IsActivated && !entity.ShouldRemoved && !entity.IsRemoved)
                    {
                        entity.Refresh(Time.deltaTime);
                    }
                }
            }
        }

        private void LateUpdate()
        {
            if (IsServer)
            {
                ServerLateUpdate();
            }
        }

        /// <summary>
        /// LateUpdate work runs only in Playing, after every entity has had its Refresh for the
        /// frame in Update.
        /// </summary>
        [Server]
        private void ServerLateUpdate()
        {
            if (currentState == GameState.Playing)
            {
                ServerCharacterLateUpdate();
            }
        }

        /// <summary>
        /// Runs the same guarded reverse loop as ServerCharacterUpdate, calling LateRefresh. It
        /// then prunes removed entities, so an entity marked in this frame's updates leaves the
        /// manager before the next frame.
        /// </summary>
        [Server]
        private void ServerCharacterLateUpdate()
        {
            var entities = entityManager.GetEntities();
            for (var i = entities.Count - 1; i >= 0; i--)
            {
                if (i < entities.Count)
                {
                    var entity = entities[i];
                    if (entity != null && entity.IsActivated && !entity.ShouldRemoved && !entity.IsRemoved)
                    {
                        entity.LateRefresh(Time.deltaTime);
                    }
                }
            }

            ClearRemovedEntity(entities);
        }

        /// <summary>
        /// Entities already removed are only dropped from the manager. Entities flagged
        /// ShouldRemoved are first told to Remove and then dropped. Iterating backwards keeps the
        /// remaining indices valid as items are removed from the list.
        /// </summary>
        private void ClearRemovedEntity(List<IArenaEntity> entities)
        {
            for (var i = entities.Count - 1; i >= 0; i--)
            {
                if (i >= entities.Count)
                {
                    continue;
                }
                
                var entity = entities[i];
                if (entity.IsRemoved)
                {
                    entityManager.RemoveEntity(entity);
                }
                else if(entity.ShouldRemoved)
                {
                    entity.Remove();
                    entityManager.RemoveEntity(entity);
                }
            }
        }

        /// <summary>
        /// Sends each state to its handler, and that handler sets currentState itself. Initialize
        /// chains into WaitForPlayer, which can chain straight into BeginPlay when every non-bot
        /// player is already connected. Neutral and unknown values change nothing.
        /// </summary>
        private void ChangeState(GameState state)
        {
            switch (state)
            {
                case GameState.Initialize:
                    InitializeGame();
                    break;

                case GameState.WaitForPlayer:
                    StartWaitingForPlayers();
                    break;

                case GameState.BeginPlay:
                    StartGameIntro();
                    break;

                case GameState.Playing:
                    StartPlayGame();
                    break;

                case GameState.FailedEnded:
                case GameState.SuccessfulEnded:
                    ChangeToEnd(state);
                    break;
                
                case GameState.Neutral:
                default:
                    break;
            }
        }

        /// <summary>
        /// The intro lasts 10 seconds when gameData has at least one betting reward and 6 seconds
        /// otherwise. The server sends its current UTC timestamp with the countdown so clients can
        /// subtract the transit delay.
        /// </summary>
        private void StartGameIntro()
        {
            Debug.Log("Game intro ");
            var hasBetting = gameData.betting_rewards != null && gameData.betting_rewards.Count > 0;
            currentStartCountdown = hasBetting ? 10 : 6;
            currentState = GameState.BeginPlay;

            if (IsServer)
            {
                ClientRpcStartGameIntro(currentStartCountdown, TimeUtil.ToTimestampSeconds(DateTime.UtcNow));
            }
        }
        
        [ObserversRpc]
        private void ClientRpcStartGameIntro(float currentStartCountdown, long startTimeServer)
        {
            DoShowStartGameIntro(currentStartCountdown, startTimeServer);
        }
        
        /// <summary>
        /// The local player is the ArenaNetworkPlayer this client owns, with -1 if none is found.
        /// The countdown shown is shortened by the whole seconds since the server sent it. For
        /// example, a countdown of 10 sent at timestamp 1000 and received at 1002 shows 8. This
        /// relies on server and client UTC clocks agreeing.
        /// </summary>
        protected virtual void DoShowStartGameIntro(float currentStartCountdown, long startTimeServer)
        {
            var players = FindObjectsOfType<ArenaNetworkPlayer>();
            ArenaNetworkPlayer localPlayer = null;

            if (players != null)
            {
                foreach (var networkPlayer in players)
                {
                    if (networkPlayer.IsOwner)
                    {
                        localPlayer = networkPlayer;
                        break;
                    }
                }
            }
            
            //Calculate time passed
            var nowSeconds = TimeUtil.ToTimestampSeconds(DateTime.UtcNow);
            var diffInSeconds = (nowSeconds - startTimeServer);
            
            ShowStartWindow(localPlayer != null ? localPlayer.PlayerID : -1, gameData, currentStartCountdown - diffInSeconds);
        }

        /// <summary>
        /// Passes the start window data through EventManager, hides the loading bar, and then sends
        /// the Doozy signal that opens the Start window stream.
        /// </summary>
        private void ShowStartWindow(int currentPlayerId, IGameData gameData, float currentStartCountdown)
        {
            EventManager.EmitEvent(ArenaActionPhase.StartGameData,
                new ArenaStartGameWindowData
                {
                    remainCountdown = currentStartCountdown,
                    ownerPlayerId = currentPlayerId,
                    gameData = gameData
                });
            
            ControllerPopup.HideLoadingProcessBar();
            Signal.Send(StreamId.Window.Start, "");
        }

        /// <summary>
        /// Activating every entity here is what lets the refresh loops in Update and LateUpdate
        /// start acting on them. Clients are then told to open the action phase window.
        /// </summary>
        private void StartPlayGame()
        {
            Debug.Log("Game started");
            currentState = GameState.Playing;
            var entities = entityManager.GetEntities();
            foreach (var entity in entities)
            {
                entity.SetActivated(true);
            }
            
            if (IsServer)
            {
                ClientRpcStartGame();
            }
        }

        /// <summary>
        /// Ending happens in two steps. The state and the base end handling change right away,
        /// which also releases the await in StartGame. After a 10 second delay, the server sends
        /// final positions and kill counts to observers, and each client then ends locally and
        /// disconnects.
        /// </summary>
        protected virtual async void ChangeToEnd(GameState state)
        {
            Debug.Log("Game ended");
            
            currentState = state;
            
            SetGameEnd();

            await UniTask.Delay(TimeSpan.FromMilliseconds(10000));
            if (IsServer)
            {
                ClientRpcEndGame(scoreData.playerPositions, scoreData.playerKillCount);
            }
        }

        [ObserversRpc]
        private void ClientRpcEndGame(List<int> playerPositions, Dictionary<int, int> playerKillCount)
        {
            DoClientEndGame(playerPositions, playerKillCount);
        }
        
        /// <summary>
        /// Runs the same SetGameEnd handling on the client that the server ran, then disconnects
        /// this client's connection.
        /// </summary>
        private void DoClientEndGame(List<int> playerPositions, Dictionary<int, int> playerKillCount)
        {
            SetGameEnd();
            NetworkManager.ClientManager.Connection.Disconnect(false);
        }
        
        [ObserversRpc]
        private void ClientRpcStartGame()
        {
            DoClientStartGame();
        }
        
        /// <summary>
        /// Opens the action phase window with the full player count, bots included, as the number
        /// still alive. It moves the camera to the local hero only if this client has one.
        /// </summary>
        private void DoClientStartGame()
        {
            ShowActionPhaseWindow(localHero, gameData.players.Count());
            if (localHero != null)
                cameraController.FocusTarget(localHero.transform, true);
        }
        
        /// <summary>
        /// The same hero and alive count are sent by two paths: EventManager with a Doozy signal,
        /// and an OpenWindow event on the network event manager.
        /// </summary>
        private void ShowActionPhaseWindow(IArenaHero localHero, int remainPetoAlive)
        {
            ArenaActionPhaseWindowData properties = new ArenaActionPhaseWindowData
            {
                controllingHero = localHero, petoAlive = remainPetoAlive
            };
            EventManager.EmitEvent(ArenaActionPhase.ActionPhaseData, properties);
            
            ControllerPopup.HideLoadingProcessBar();
            
            Signal.Send(
                StreamId.Window.ActionPhase,
                        ""
            );
            
            ArenaNetworkEventManager.soleSurvivalGameplay.PostEvent(
                PvpGameplayEventID.OpenWindow, 
                new OpenWindowEventData(
                    "ActionPhaseWindow",              
                    new ActionPhaseWindowProperties
                    {
                        controllingHero = localHero,
                        petoAlive = remainPetoAlive
                    }
                )
            );
        }

        /// <summary>
        /// Runs synchronously inside StartGame. The map is initialized before the heroes because
        /// each hero takes a spawn point from mapController. The dead zone is registered as an
        /// entity like the heroes, so it is refreshed with them.
        /// </summary>
        private void InitializeGame()
        {
            Debug.Log("initialize game");
            
            currentState = GameState.Initialize;
            mapController.InitializeLevel();
            
            //Initialize HeroData
            InitializeGameHeroes();
            AddEntityToManager(deadZoneEntity);
            
            ChangeState(GameState.WaitForPlayer);
        }

        /// <summary>
        /// Starts the connect timer. It then compares the players already connected with the
        /// non-bot entries in gameData, since bots never connect. If those counts match, the intro
        /// starts immediately and readiness is not waited for. For example, 3 humans and 2 bots
        /// means 3 connections are needed.
        /// </summary>
        private void StartWaitingForPlayers()
        {
            waitForPlayersTime = Const.WAIT_FOR_PLAYER_CONNECT_TIME;
            currentState = GameState.WaitForPlayer;
            Debug.Log("start waiting for players");
            var connectPlayerCount = playerManager.GetCurrentPlayers().Count();
            var expectedConnectCount = gameData.players.Where(usr => !usr.bot).Count();

            if (connectPlayerCount == expectedConnectCount)
            {
                ChangeState(GameState.BeginPlay);
            }
        }
        
        /// <summary>
        /// Entries that are null in gameData.players are skipped, so no hero is created for them.
        /// </summary>
        private void InitializeGameHeroes()
        {
            foreach (var playerData in gameData.players)
            {
                if (playerData == null)
                {
                    continue;
                }

                CreateUserHero(playerData);
            }
        }

        /// <summary>
        /// Each player takes the next spawn point from the map controller. The new character is
        /// cast to ArenaHero and linked to the user ID before it is initialized, so entityManager
        /// can find it from that point. Heroes for bot entries also get a bot controller, keyed by
        /// the character data ID.
        /// </summary>
        private void CreateUserHero(MatchPlayerData playerData)
        {
            var characterData = AContentProvider.Instance.GetCharacterData(playerData.hero);
            var spawnPoint = mapController.GetSpawnPoint();
            
            var entityCreator = ArenaServiceLocator.GetService<IEntityCreator>();
            var newCharacter = entityCreator.CreateCharacter(
                characterData.EntityLogicController,
                spawnPoint.position,
                spawnPoint.rotation
            ) as ArenaHero;
            
            entityManager.SetUserHero(playerData.user_id, newCharacter);

            var equipmentData = AContentProvider.Instance.GetEquipmentData(playerData.weapon);
            newCharacter.InitializeHero(equipmentData, characterData, playerData.hero_skin);
            newCharacter.Initialize(spawnPoint.position, spawnPoint.rotation);
            newCharacter.SetTeam(ArenaTeam.Free);
            newCharacter.SetName(playerData.GetName());
            AddEntityToManager(newCharacter);
            
            if (playerData.bot)
            {
                CreateBotController(newCharacter, characterData.ID);
            }
        }
        
        /// <summary>
        /// Registers the entity in both the base controller and the pvp entity manager. The
        /// refresh, nearest-entity and filter queries in this class read only from the entity
        /// manager.
        /// </summary>
        public override void AddEntityToManager(IArenaEntity arenaEntity)
        {
            base.AddEntityToManager(arenaEntity);
            entityManager.AddEntity(arenaEntity);
        }

        /// <summary>
        /// An entity in a bush shows its bush graphic only if it is the local hero, or if the local
        /// hero can see it. Leaving the bush always hides the graphic. With no local hero, only the
        /// isSelf check can pass, and it is false unless OwnerEntity is null.
        /// </summary>
        protected override void OnEntityBushVisionChange(object obj)
        {
            var bushVisionHandler = (BushVisionHandler) obj;
            if (bushVisionHandler.IsInBush)
            {
                var isSelf = localHero == bushVisionHandler.OwnerEntity;
                bushVisionHandler.OwnerEntity.ShowBushGraphic(isSelf || (localHero != null && bushVisionHandler.CanBeSeen(localHero)));
            }
            else
            {
                bushVisionHandler.OwnerEntity.HideBushGraphic();
            }
        }

        /// <summary>
        /// If the ID has no power-up data, or if creation returns null, nothing is spawned and no
        /// error is raised.
        /// </summary>
        protected override void OnCreatePowerUp(object obj)
        {
            var createPowerUpEventData = (CreatePowerUpEventData) obj;
            var powerUpData = AContentProvider.Instance.GetPowerUpEntityData(createPowerUpEventData.powerUpId);
            if (powerUpData == null)
            {
                return;
            }

            var powerUpEntity = CreatePowerUpEntity(powerUpData.EntityLogicController, createPowerUpEventData.position, Quaternion.identity);
            if (powerUpEntity == null)
            {
                return;
            }
            
            powerUpEntity.InitializePowerUpEntity(powerUpData);
            AddEntityToManager(powerUpEntity);
        }
        
        /// <summary>
        /// Non-hero victims are only removed. For hero victims, the loss is recorded first. The
        /// killer is then chosen: it is the suspect when that suspect is a hero. Otherwise it is
        /// taken from the first damage log entry from a hero on this victim within
        /// TAKE_DAMAGE_HISTORY_TIME seconds. The match ends when exactly one hero remains alive.
        /// </summary>
        protected override void OnCharacterDie(object obj)
        {
            var characterDieData = (CharacterDieData) obj;
            entityManager.RemoveEntity(characterDieData.victim);
            
            var heroVictim = characterDieData.victim as ArenaHero;
            if (heroVictim == null)
            {
                characterDieData.victim.Remove();
                return;
            }
            
            // Looks up the user that owns the victim hero. It stops at the first match, so at most
            // one loss is recorded for each death.
            foreach (var userHeroes in entityManager.UserHeroes)
            {
                if (userHeroes.Value == characterDieData.victim)
                {
                    OnUserHeroLose(userHeroes.Key, userHeroes.Value);
                    break;
                }
            }

            ArenaHero heroSuspect = null;
            var suspectHero = characterDieData.suspect as ArenaHero;
            if (suspectHero != null)
            {
                heroSuspect = suspectHero;
            }
            else
            {
                //Retrieve log
                var potentialDamageLogs = damageLogger.FilterLog(log =>
                {
                    return log.target == characterDieData.victim && log.from is ArenaHero 
                                                                 && (TimeUtil.ToTimestampSeconds(DateTime.UtcNow) - log.time) <= Const.TAKE_DAMAGE_HISTORY_TIME;
                });

                if (potentialDamageLogs != null && potentialDamageLogs.Count() > 0)
                {
                    heroSuspect = potentialDamageLogs.ToList()[0].from as ArenaHero;
                }
            }

            LogKillScore(heroSuspect, heroVictim);

            var remainAlivePetos = GetRemainAlivePetos().ToList();
            
            // The last hero standing is recorded as the winner before the end state is entered.
            // For example, with 4 heroes, the third death leaves 1 alive and ends the match.
            if (remainAlivePetos.Count == 1)
            {
                //game finished
                foreach (var userHeroes in entityManager.UserHeroes)
                {
                    if (userHeroes.Value == remainAlivePetos[0])
                    {
                        OnUserHeroWin(
                            userHeroes.Key,
                            userHeroes.Value
                        );

                        break;
                    }
                }
                
                ChangeState(GameState.SuccessfulEnded);
            }
        }
        
        /// <summary>
        /// Only the server counts kills. A death with no hero responsible, such as one from the
        /// dead zone with no recent hero damage, adds no kill and shows no kill log.
        /// </summary>
        protected virtual void LogKillScore(ArenaHero heroSuspect, ArenaHero heroVictim)
        {
            if (IsServer)
            {
                if (heroSuspect == null)
                {
                    return;
                }
            
                var suspectUserId = entityManager.GetPlayerId(heroSuspect);
                var victimUserId = entityManager.GetPlayerId(heroVictim);
                scoreData.AddPlayerKill(suspectUserId);
                ClientRpcShowKillLog(suspectUserId, victimUserId);
            }
        }
        
        [ObserversRpc]
        private void ClientRpcShowKillLog(int userSuspectId, int userVictimId)
        {
            DoShowKillLog(userSuspectId, userVictimId);
        }

        /// <summary>
        /// Finds the player entries for both user IDs in gameData. The last two flags are true when
        /// the killer or the victim is not the local player.
        /// </summary>
        private void DoShowKillLog(int userSuspectId, int userVictimId)
        {
            MatchPlayerData suspectData = null;
            MatchPlayerData victimData = null;
            
            foreach (var playerData in gameData.players)
            {
                if (playerData.user_id == userSuspectId)
                {
                    suspectData = playerData;
                }
                if (playerData.user_id == userVictimId)
                {
                    victimData = playerData;
                }
            }

            var showKillLogData = new ShowKillLogData(
                suspectData.hero,
                victimData.hero,
                suspectData.GetName(),
                victimData.GetName(),
                suspectData.weapon,
                userSuspectId != LocalPlayer?.PlayerID,
                userVictimId != LocalPlayer?.PlayerID
                );
            
            ArenaNetworkEventManager.soleSurvivalGameplay.PostEvent(PvpGameplayEventID.UIShowKillLog, showKillLogData);
        }

        /// <summary>
        /// Evaluated lazily, so each enumeration checks IsDead again on every user hero. Callers
        /// use ToList or Count to take the result at one moment.
        /// </summary>
        private IEnumerable<ArenaCharacter> GetRemainAlivePetos()
        {
            foreach (var userHeroes in entityManager.UserHeroes)
            {
                if (userHeroes.Value.IsDead())
                {
                    continue;
                }

                yield return userHeroes.Value;
            }
        }

        /// <summary>
        /// On the server, the winner is recorded in scoreData and every observer is told. Only the
        /// winning client acts on that message.
        /// </summary>
        protected virtual void OnUserHeroWin(int userId, ArenaCharacter character)
        {
            if (IsServer)
            {
                scoreData.AddPlayerPosition(userId);
                ObserverRpcPlayerHeroWin(userId);
            }
        }

        [ObserversRpc]
        private void ObserverRpcPlayerHeroWin(int userId)
        {
            DoPlayerHeroWin(userId);
        }

        /// <summary>
        /// Ignored on every client except the winner's. After 3 seconds, it opens the end window
        /// with position 1 through both the EventManager/Signal path and the network event path.
        /// </summary>
        private async void DoPlayerHeroWin(int userId)
        {
            if (LocalPlayer == null || LocalPlayer.PlayerID != userId)
            {
                return;
            }
            
            MatchPlayerData localPlayerData = null;
            foreach (var playerData in gameData.players)
            {
                if (playerData.user_id == userId)
                {
                    localPlayerData = playerData;
                }
            }

            if (localPlayerData == null)
            {
                return;
            }
            
            ArenaEndGameWindowData properties = new ArenaEndGameWindowData
            {
                characterId = localPlayerData.hero,
                characterSkinId = localPlayerData.hero_skin,
                weaponId = localPlayerData.weapon,
                isWin = true,
                position = 1
            };

            await UniTask.Delay(TimeSpan.FromMilliseconds(3000));
            
            EventManager.EmitEvent(ArenaActionPhase.EndGameData, properties);
            Signal.Send(StreamId.Window.End, "");
            ArenaNetworkEventManager.soleSurvivalGameplay.PostEvent(
                PvpGameplayEventID.OpenWindow, 
                new OpenWindowEventData(
                    "EndGameWindow",              
                    new EndGameWindowProperties
                    {
                        characterId = localPlayerData.hero,
                        characterSkinId = localPlayerData.hero_skin,
                        weaponId = localPlayerData.weapon,
                        isWin = true,
                        position = 1
                    }
                )
            );
        }
        
        /// <summary>
        /// The alive count is taken after the victim is already dead, so the clients can turn it
        /// into this player's finishing position.
        /// </summary>
        protected virtual void OnUserHeroLose(int userId, IArenaCharacter character)
        {
            if (IsServer)
            {
                scoreData.AddPlayerPosition(userId);
                var remainAlivePetos = GetRemainAlivePetos().ToList();
                ObserverRpcPlayerHeroLose(userId, remainAlivePetos.Count());
            }
        }
        
        [ObserversRpc]
        private void ObserverRpcPlayerHeroLose(int userId, int remainAlivePeto)
        {
            DoPlayerHeroLose(userId, remainAlivePeto);
        }

        /// <summary>
        /// Every client updates its alive counter. Only the losing client opens the end window,
        /// after 3 seconds, with position = alive count + 1. For example, with 3 heroes still alive
        /// after this death, the loser finishes 4th.
        /// </summary>
        private async void DoPlayerHeroLose(int userId, int remainAlivePeto)
        {
            ArenaNetworkEventManager.soleSurvivalGameplay.PostEvent(PvpGameplayEventID.UIPetoAliveCountUpdate, remainAlivePeto);
            
            if (LocalPlayer == null || LocalPlayer.PlayerID != userId)
            {
                return;
            }
            
            MatchPlayerData localPlayerData = null;
            foreach (var playerData in gameData.players)
            {
                if (playerData.user_id == userId)
                {
                    localPlayerData = playerData;
                }
            }

            if (localPlayerData == null)
            {
                return;
            }
            
            ArenaEndGameWindowData properties = new ArenaEndGameWindowData
            {
                characterId = localPlayerData.hero,
                characterSkinId = localPlayerData.hero_skin,
                weaponId = localPlayerData.weapon,
                isWin = false,
                position = (remainAlivePeto + 1)
            };

            await UniTask.Delay(TimeSpan.FromMilliseconds(3000));
            
            EventManager.EmitEvent(ArenaActionPhase.EndGameData, properties);
            Signal.Send(StreamId.Window.End, "");
            ArenaNetworkEventManager.soleSurvivalGameplay.PostEvent(
                PvpGameplayEventID.OpenWindow, 
                new OpenWindowEventData(
                    "EndGameWindow",              
                    new EndGameWindowProperties
                    {
                        characterId = localPlayerData.hero,
                        characterSkinId = localPlayerData.hero_skin,
                        weaponId = localPlayerData.weapon,
                        isWin = false,
                        position = (remainAlivePeto + 1)
                    }
                )
            );
        }

        /// <summary>
        /// Sets the state directly without running ChangeToEnd. StartGame returns FailedEnded, but
        /// no end RPC or delayed disconnect happens.
        /// </summary>
        public override void ForceStop()
        {
            currentState = GameState.FailedEnded;
        }

        #region Player Delegate

        /// <summary>
        /// Detaches the controller so this player's input is no longer sent here. The player's hero
        /// stays in the match.
        /// </summary>
        public override void OnPlayerLeft(ArenaNetworkPlayer player)
        {
            player.Delegate = null;
        }

        /// <summary>
        /// Players joining after the match has ended are kicked. Everyone else gets this controller
        /// as delegate, then their hero and the game data are sent only to their own connection.
        /// </summary>
        public override void OnPlayerJoin(ArenaNetworkPlayer player)
        {
            switch (currentState)
            {
                case GameState.FailedEnded:
                case GameState.SuccessfulEnded:
                    player.Kick();
                    return;
            }

            player.Delegate = this;

            var userHero = entityManager.GetUserHero(player.PlayerID);
            TargetRpcOnPlayerJoin(player.Owner, player, userHero, gameData);
        }

        /// <summary>
        /// The LocalConnection check makes sure only the client that owns the connection acts on
        /// the message.
        /// </summary>
        [TargetRpc]
        private void TargetRpcOnPlayerJoin(FishNet.Connection.NetworkConnection connection, ArenaNetworkPlayer player, ArenaHero playerHero, ArenaSoleGameData gameData)
        {
            Debug.Log($"client receive player join {LocalConnection == connection}");
            if (LocalConnection != connection)
            {
                return;
            }
            OnReceivedLocalPlayer(player, playerHero, gameData);
        }

        /// <summary>
        /// Only in Playing does the camera move to the new local hero. The local hero's HP bar gets
        /// the non-enemy color, and every other attackable entity gets the enemy color. Each
        /// character's head UI is shown only if that character is not dead. The dead checks are
        /// awaited one at a time.
        /// </summary>
        protected override async void OnLocalHeroSet()
        {
            base.OnLocalHeroSet();
            
            if (currentState == GameState.Playing)
            {
                cameraController.FocusTarget(localHero.transform, false);
            }
            
            //Set hp bar for local player
            if (localHero.TryGetComponent<CharacterHpBarHandler>(out var hpBarHandler))
            {
                hpBarHandler.SetColor(false);
            }
            
            //Change other entities hp bar to be enemy's 
            var entities = FindObjectsOfType<ArenaEntity>();
            if (entities != null)
            {
                foreach (var entity in entities)
                {
                    if (entity is IArenaAttackableEntity)
                    {
                        if (entity.TryGetComponent<CharacterHpBarHandler>(out var entityHpBarHandler))
                        {
                            entityHpBarHandler.SetColor(entity != localHero);
                        }

                        if (entity.TryGetComponent<ArenaCharacter>(out var character))
                        {
                            var attackableEntity = entity as IArenaAttackableEntity;
                            var isDead = await attackableEntity.IsDeadAsync();
                            character.ActiveHeadUI(!isDead);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the joining client. Data is synced before the name bars are set, because those
        /// bars use the hero entries that entityManager receives. Ready is sent to the server only
        /// after both syncs finish.
        /// </summary>
        protected virtual async void OnReceivedLocalPlayer(ArenaNetworkPlayer player, ArenaHero playerHero, ArenaSoleGameData gameData)
        {
            this.gameData = gameData;
            
            LocalPlayer = player;
            SetLocalHero(playerHero);
            
            await SyncData(player.Owner);

            SyncPlayersNameBar();
            ServerRpcRequestPlayerReady(player);
        }

        /// <summary>
        /// Gives each user hero that has a name bar the player's name from gameData, and the enemy
        /// color unless it is the local hero.
        /// </summary>
        private void SyncPlayersNameBar()
        {
            foreach (var playerHero in entityManager.UserHeroes)
            {
                if (playerHero.Value.TryGetComponent<CharacterNameBarHandler>(out var nameBarHandler))
                {

                    foreach (var matchPlayerData in gameData.players)
                    {
                        Debug.Log($"Sync name {matchPlayerData.user_id} {playerHero.Key}");
                        if (matchPlayerData.user_id == playerHero.Key)
                        {
                            nameBarHandler.SetName(matchPlayerData.GetName());
                            nameBarHandler.SetColor(playerHero.Value != localHero);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both manager syncs start at once. Polling each Update frame waits until both completion
        /// callbacks have run.
        /// </summary>
        private async Task SyncData(FishNet.Connection.NetworkConnection connection)
        {
            var playerManagerSyncDone = false;
            var entityManagerSyncDone = false;
            playerManager.SyncData(connection, () => playerManagerSyncDone = true);
            entityManager.SyncData(connection, () => entityManagerSyncDone = true);

            await UniTask.WaitUntil(() => playerManagerSyncDone && entityManagerSyncDone, PlayerLoopTiming.Update);
            Debug.Log($"sync done");
        }
        
        [ServerRpc (RequireOwnership = false)]
        private void ServerRpcRequestPlayerReady(ArenaNetworkPlayer player)
        {
            OnPlayerReadied(player);
        }

        /// <summary>
        /// A ready request from the same player counts once. In WaitForPlayer, the intro starts
        /// when every non-bot player is ready. In BeginPlay or Playing, the request is instead
        /// answered with a state sync, so a late client catches up.
        /// </summary>
        protected virtual void OnPlayerReadied(ArenaNetworkPlayer player)
        {
            Debug.Log("receive player ready");
            if (!readiedPlayers.Contains(player.PlayerID))
            {
                readiedPlayers.Add(player.PlayerID);
            }

            switch (currentState)
            {
                case GameState.WaitForPlayer:
                    var readyCount = readiedPlayers.Count;
                    var expectedConnectCount = gameData.players.Where(usr => !usr.bot).Count();
                    if (readyCount == expectedConnectCount)
                    {
                        ChangeState(GameState.BeginPlay);
                    }
                    
                    break;
                
                case GameState.BeginPlay:
                case GameState.Playing:
                    SyncGameState(player.Owner);
                    break;
            }
        }

        #endregion
        
        /// <summary>
        /// Only hits that are not missed, on a target that can take damage, are logged and applied.
        /// This log is what OnCharacterDie reads when no suspect hero is given. The last TakeDamage
        /// argument is false only when the dead zone is the source.
        /// </summary>
        protected override void OnEntityTakeDamage(object obj)
        {
            var takeDamageData = obj as TakeDamageData;

            if (takeDamageData == null)
            {
                return;
            }

            var attackableTarget = takeDamageData.target as IArenaAttackableEntity;
            
            if (attackableTarget != null)
            {
                if (!takeDamageData.isMissed && attackableTarget.CanTakeDamage())
                {
                    damageLogger.Log(takeDamageData.from, takeDamageData.target, takeDamageData.damage);
                    attackableTarget.TakeDamage(takeDamageData.from, takeDamageData.damage, takeDamageData.from != deadZoneEntity);
                }
                
                // This check runs after the damage is applied, so it sees the target's state after
                // the hit. Amounts below 1 show no damage text.
                if (IsServer && attackableTarget.CanTakeDamage() && takeDamageData.damage >= 1)
                {
                    ClientRpcShowTextDamage(takeDamageData.target.Transform.Position,
                        takeDamageData.damage, takeDamageData.isCrit, takeDamageData.isMissed);
                }
            }
        }
        
        /// <summary>
        /// The snapshot holds the server's timestamp, so the receiving client can adjust the
        /// countdown and the duration for delay. The finished players sent are the positions
        /// recorded so far.
        /// </summary>
        protected virtual void SyncGameState(FishNet.Connection.NetworkConnection owner)
        {
            var timeSeconds = TimeUtil.ToTimestampSeconds(DateTime.UtcNow);
            var remainAlivePetos = GetRemainAlivePetos();
            var data = new GameControllerSyncData((int)currentState, currentStartCountdown, timeSeconds, remainAlivePetos.Count(), currentGameDuration, scoreData.playerPositions);
            TargetRpcSyncGameState(owner, data);
        }
        
        [TargetRpc]
        private void TargetRpcSyncGameState(FishNet.Connection.NetworkConnection connection, GameControllerSyncData data)
        {
            if (LocalConnection != connection)
            {
                return;
            }
            DoSyncGameState(data);
        }

        /// <summary>
        /// Adopts the server state without running its handler. The duration is shortened by the
        /// seconds of delay: 120 seconds sent 2 seconds ago becomes 118. In BeginPlay the intro is
        /// shown. In Playing the client either spectates or gets its controls.
        /// </summary>
        protected virtual void DoSyncGameState(GameControllerSyncData data)
        {
            currentState = (GameState)data.currentState;
            
            //Adjust time
            var timeSeconds = TimeUtil.ToTimestampSeconds(DateTime.UtcNow);
            var diffInSeconds = timeSeconds - data.serverSyncTime;
            currentGameDuration = data.currentGameDuration - (int) diffInSeconds;
            
            ArenaNetworkEventManager.soleSurvivalGameplay.PostEvent(PvpGameplayEventID.UIPetoAliveCountUpdate, data.remainAlivePeto);
            switch ((GameState)data.currentState)
            {
                case GameState.BeginPlay:
                    DoShowStartGameIntro(data.currentStartCountdown, data.serverSyncTime);
                    break;
                
                case GameState.Playing:
                    DoSyncPlayingPhase(data);
                    break;
            }
        }

        /// <summary>
        /// A local player whose ID is already in the finished positions is treated as a spectator,
        /// and no action window is shown.
        /// </summary>
        private void DoSyncPlayingPhase(GameControllerSyncData data)
        {
            if (data.finishedPlayers.Contains(LocalPlayer.PlayerID))
            {
                Debug.Log("Spectator mode");
            }
            else
            {
                //Sync control window
                ShowActionPhaseWindow(localHero, data.remainAlivePeto);
            }
        }

        public override int GetCurrentState()
        {
            return (int) currentState;
        }

        public virtual PowerUpEntity CreatePowerUpEntity(string powerUpController, Vector3 position, Quaternion rotation)
        {
            var powerUpCreator = ArenaServiceLocator.GetService<PowerUpCreator>();
            return powerUpCreator.CreatePowerUpEntity(powerUpController, position, rotation);
        }
        
        /// <summary>
        /// Ignored outside Playing or for an unknown player. While the input is held, the 2D stick
        /// direction is applied on the XZ plane, with x as X and y as Z. Releasing stops the
        /// movement.
        /// </summary>
        [Server]
        public void CommandCharacterMove(int playerId, MoveInputData moveInputData)
        {
            if (currentState != GameState.Playing)
            {
                return;
            }
            
            var character = entityManager.GetUserHero(playerId);

            if (character == null)
            {
                return;
            }

            if (moveInputData.isPressing)
            {
                character.SetMoving(new Vector3(moveInputData.inputDirection.x, 0,moveInputData.inputDirection.y));
            }
            else
            {
                character.SetStopMoving();
            }
        }
        
        /// <summary>
        /// Holding sets the attack direction. Releasing stops aiming and attacks once, with the
        /// second argument true when the direction is zero. Other status values do nothing.
        /// </summary>
        [Server]
        public void CommandCharacterAttack(int playerId, AttackInputData attackInputData)
        {
            if (currentState != GameState.Playing)
            {
                return;
            }
            
            var character = entityManager.GetUserHero(playerId);

            if (character == null)
            {
                return;
            }
            var inputDirection = new Vector3(attackInputData.inputDirection.x, 0,attackInputData.inputDirection.y);
            switch ((AttackInputData.AttackInputStatus)attackInputData.status)
            {
                case AttackInputData.AttackInputStatus.holding:
                    character.SetAttacking(inputDirection);
                    break;
                
                case AttackInputData.AttackInputStatus.release:
                    character.SetStopAttacking();
                    character.Attack(inputDirection, inputDirection.sqrMagnitude == 0);
                    break;
            }
        }
        
        /// <summary>
        /// The 2D input is mapped to the XZ plane like movement. The last argument to CastSpell is
        /// true when the direction is zero.
        /// </summary>
        [Server]
        public void CommandCharacterCastSpell(int playerId, CastSpellInputData castSpellInputData)
        {
            if (currentState != GameState.Playing)
            {
                return;
            }
            
            var character = entityManager.GetUserHero(playerId);

            if (character == null)
            {
                return;
            }
            
            var inputDirection = new Vector3(castSpellInputData.inputDirection.x, 0, castSpellInputData.inputDirection.y);
            character.CastSpell(castSpellInputData.spellIndex, inputDirection, inputDirection.sqrMagnitude == 0);
        }

        /// <summary>
        /// Compares squared distances to avoid square roots. On a tie, the earlier entity is kept.
        /// Returns null when no entity matches. It iterates a copy, so the predicate can change the
        /// manager's list without breaking the loop.
        /// </summary>
        public override IArenaEntity FindNearestEntity(Vector3 position, Predicate<IArenaEntity> predicate)
        {
            IArenaEntity nearestEntity = null;
            foreach (var entity in entityManager.GetEntities().ToList())
            {
                if (!predicate.Invoke(entity))
                {
                    continue;
                }

                if (nearestEntity == null)
                {
                    nearestEntity = entity;
                }
                else if (Vector3.SqrMagnitude(nearestEntity.Transform.Position - position) >
                         Vector3.SqrMagnitude(entity.Transform.Position - position))
                {
                    nearestEntity = entity;
                }
            }
            
            return nearestEntity;
        }

        /// <summary>
        /// Iterator method: the snapshot of the entity list is taken when enumeration starts, not
        /// when the method is called, and matches are yielded one at a time.
        /// </summary>
        public override IEnumerable<IArenaEntity> FilterEntity(Predicate<IArenaEntity> predicate)
        {
            var entities = entityManager.GetEntities().ToList();
            
            foreach (var entity in entities)
            {
                if (!predicate.Invoke(entity))
                {
                    continue;
                }
                yield return entity;
            }
        }
    }
}
