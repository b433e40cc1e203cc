/*
 * Checks whole matches: the state sequence and result of a bots-only run, joins with good and bad
 * tokens, kill credit and placing as heroes die, and content lookup by id. Every Unity log message
 * is captured into logs from construction until Dispose, so tests can assert on what the game
 * writes. Damage is dealt by posting EntityTakeDamage events through Hit, and private state, the
 * damage logger and the score data, is read by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ArenaMode.Tests
{
    // The start and the match: run, join, death and victory, content lookup
    public class MatchTests : IDisposable
    {
        /// <summary>
        /// Holds every message logged while this instance lives; xUnit creates one instance per
        /// test, so each test starts with an empty list.
        /// </summary>
        private readonly List<string> logs = new List<string>();

        public MatchTests()
        {
            Application.logMessageReceived += OnLog;
        }

        /// <summary>
        /// Unsubscribing matters because logMessageReceived is static; a handler left behind would
        /// keep filling a finished test's list.
        /// </summary>
        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        private void OnLog(string message, string stackTrace, LogType type) => logs.Add(message);

        // What a spell or the dead zone does to deal damage
        private static void Hit(IArenaEntity from, IArenaEntity target, float damage)
        {
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeDamage, new TakeDamageData(from, target, damage));
        }

        [Fact]
        public void BotsOnlyMatchRunsThroughTheStatesAndReturnsOneWhenOneHeroIsLeft()
        {
            // Entries with no token give a match of bots only, so no join is needed.
            var game = TestGame.Start("Fox", "Bufeno");
            Assert.True(game.TickUntilState(GameState.BeginPlay, 0.5f));
            var begin = Time.time;
            // The intro from BeginPlay to Playing lasts 6 to 6.5 s.
            Assert.True(game.TickUntilState(GameState.Playing, 7f));
            Assert.InRange(Time.time - begin, 6f, 6.5f);

            // One huge hit leaves a single hero, after which the run must complete with GameReturn
            // 1.
            Hit(game.Hero(1), game.Hero(2), 1e6f);
            Assert.True(game.TickUntil(() => game.Run.IsCompleted, 20f));
            Assert.Equal(1, game.Run.Result.GameReturn);
            game.Tick(5f);                                  // 10 s after the end the client is sent away
            Assert.False(game.Network.ClientManager.Started);
            // The captured logs, filtered to these messages, must show each state exactly once and
            // in this order.
            var states = new[] { "initialize game", "start waiting for players", "Game intro ", "Game started", "Game ended" };
            Assert.Equal(states, logs.Where(states.Contains));
        }

        [Fact]
        public void GoodTokenJoinsAndReadiesBadTokenIsRefused()
        {
            var game = TestGame.StartWithRewards("[30, 15]", "Fox:t1", "Bufeno");
            object localHero = null;
            Action<object> onLocalHero = hero => localHero = hero;
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.OnSetLocalHero, onLocalHero);
            game.Join("t1");
            game.Tick(0.2f);
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.OnSetLocalHero, onLocalHero);
            // Joining with t1 makes player 1 the local player and sends its hero with
            // OnSetLocalHero.
            Assert.Equal(1, game.Controller.LocalPlayer.PlayerID);
            Assert.Same(game.Hero(1), localHero);
            // the one human is ready: no waiting out the 10 s; with betting rewards the intro lasts 10 s
            Assert.Equal((int)GameState.BeginPlay, game.Controller.GetCurrentState());
            var begin = Time.time;
            Assert.True(game.TickUntilState(GameState.Playing, 11f));
            Assert.InRange(Time.time - begin, 10f, 10.5f);

            // In a new match, a join with an unknown token is logged as failed, creates no network
            // player and stops the client, yet the match still reaches Playing.
            game = TestGame.Start("Fox:t1", "Bufeno:t2");
            game.Join("nope");
            game.Tick(0.2f);
            Assert.Contains("Token validation passed: False", logs);
            Assert.Empty(Object.FindObjectsOfType<ArenaNetworkPlayer>());
            Assert.False(game.Network.ClientManager.Started);
            Assert.True(game.TickUntilState(GameState.Playing, 20f));
        }

        [Fact]
        public void DeathCreditsTheSuspectOrTheLastHeroThatHurtWithin3SecondsAndTheLastAliveWins()
        {
            // Four heroes allow three credited deaths to be counted down before one is left.
            var game = TestGame.Start("Fox:t1", "Bufeno:t2", "Buck:t3", "Luna:t4");
            var kills = new List<ShowKillLogData>();
            var alive = new List<int>();
            Action<object> onKill = data => kills.Add((ShowKillLogData)data);
            Action<object> onAlive = count => alive.Add((int)count);
            ArenaNetworkEventManager.soleSurvivalGameplay.RegisterListener(PvpGameplayEventID.UIShowKillLog, onKill);
            ArenaNetworkEventManager.soleSurvivalGameplay.RegisterListener(PvpGameplayEventID.UIPetoAliveCountUpdate, onAlive);
            Assert.True(game.TickUntilState(GameState.Playing, 20f));
            alive.Clear();
            var deadZone = Object.FindObjectOfType<DeadZoneEntity>();
            // The controller's private damage logger is read so the test can age its entries.
            var logger = (DamageLogger)typeof(CoreGameplayGameController).GetField("damageLogger", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Controller);

            Hit(game.Hero(1), game.Hero(2), 1e6f);          // the suspect is a hero
            // Buck is hurt by Fox and then by Luna, so when the zone kills Buck the credit goes to
            // Luna, the last hero to hurt him.
            Hit(game.Hero(1), game.Hero(3), 10f);
            Hit(game.Hero(4), game.Hero(3), 10f);
            Hit(deadZone, game.Hero(3), 1e6f);              // the last hero that hurt it
            Hit(game.Hero(1), game.Hero(4), 10f);
            // Aging every logged hit by 4 s pushes Fox's hit on Luna out of the 3 s window, so the
            // zone's kill of Luna credits no hero and logs no kill.
            foreach (var log in logger.FilterLog(log => true))
            {
                log.time -= 4;                              // hurt more than 3 s ago: no credit
            }
            Hit(deadZone, game.Hero(4), 1e6f);
            game.Tick(0.2f);
            ArenaNetworkEventManager.soleSurvivalGameplay.RemoveListener(PvpGameplayEventID.UIShowKillLog, onKill);
            ArenaNetworkEventManager.soleSurvivalGameplay.RemoveListener(PvpGameplayEventID.UIPetoAliveCountUpdate, onAlive);

            Assert.Equal(new[] { "Fox>Bufeno", "Luna>Buck" }, kills.Select(kill => $"{kill.heroSuspectId}>{kill.heroVictimId}"));
            // The alive count falls 3, 2, 1, and the score lists player ids in order of death with
            // the winner, Fox, last.
            Assert.Equal(new[] { 3, 2, 1 }, alive);
            var score = (PlayersScoreData)typeof(ArenaPvpGameplayController).GetField("scoreData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Controller);
            Assert.Equal(new[] { 2, 3, 4, 1 }, score.playerPositions);
            Assert.Equal((int)GameState.SuccessfulEnded, game.Controller.GetCurrentState());

            // a join after the end is kicked
            game.Join("t1");
            game.Tick(0.2f);
            Assert.Contains("Kick player 1", logs);
            Assert.Empty(Object.FindObjectsOfType<ArenaNetworkPlayer>());
            game.Tick(10f);                                 // the end runs out (PlayerLoop.Reset keeps pending delays)
        }

        [Fact]
        public void ContentIsFoundByIdAndAnUnknownIdGivesNullAndAnError()
        {
            TestGame.Start("Fox:t1");
            var content = AContentProvider.Instance;
            Assert.Equal("Fox", content.GetCharacterData("Fox").ID);
            Assert.NotNull(content.GetEquipmentData("FoxWeapon"));
            Assert.NotNull(content.GetSpellData("Fox_Skill1"));
            Assert.NotNull(content.GetBotConfig("Fox"));
            // An unknown spell id gives null and logs an error that names the id.
            Assert.Null(content.GetSpellData("Nobody_Skill9"));
            Assert.Contains("Cannot find data for spell [Nobody_Skill9]", logs);
        }
    }
}
