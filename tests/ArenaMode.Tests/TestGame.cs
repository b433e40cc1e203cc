/*
 * Drives an arena match in-process for tests: it writes a match file, builds the match scene,
 * starts the room, and advances the game by stepping PlayerLoop in fixed 0.05-second frames. Start
 * or StartWithRewards must come first, because they reset PlayerLoop and point the global
 * ArenaViewModel.MatchFilePath at a new temp file. Since that state is shared, the assembly turns
 * off parallel tests. Join sends a client token broadcast, and TickUntil and TickUntilState report
 * whether a condition was met within the time allowed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using APIManager.Data;
using ArenaMode.CoreGameplay;
using ArenaMode.Host;
using ArenaMode.SolePvpGameplay;
using FishNet.Managing;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArenaMode.Tests
{
    // Plays Unity's part as host/Program does: the scene prefab, host-mode networking, the room's StartRoom, frames.
    public class TestGame
    {
        /// <summary>
        /// Frame length in seconds, passed to every PlayerLoop.Tick call made here.
        /// </summary>
        public const float Step = 0.05f;
        public NetworkManager Network { get; private set; }
        public PvpGameplayRoomController Room { get; private set; }
        /// <summary>
        /// The room's task from StartRoom, kept so a test can observe the match result.
        /// </summary>
        public Task<IGameResult> Run { get; private set; }
        public AGameController Controller => AGameController.Instance;
        /// <summary>
        /// Searches the scene on each access instead of caching the manager.
        /// </summary>
        public ArenaPvpEntityManager Entities => Object.FindObjectOfType<ArenaPvpEntityManager>();

        // players: "hero" for a bot, "hero:token" for a human with that token (user ids 1..n, one team each)
        public static TestGame Start(params string[] players) => StartWithRewards("[]", players);

        // bettingRewards: the match's "betting_rewards" as JSON, e.g. "[30, 15]"
        public static TestGame StartWithRewards(string bettingRewards, params string[] players)
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(null); // the engine's context (set by Tick) runs continuations, not xunit's
            PlayerLoop.Reset();
            // Example: "Fox:t2" at index 1 becomes user 2 on team 2 with bot false, weapon
            // FoxWeapon and token t2, while a plain "Fox" gets bot true and no token field.
            var list = players.Select((p, i) =>
            {
                var parts = p.Split(':');
                var token = parts.Length > 1 ? $", \"token\": \"{parts[1]}\"" : "";
                return $"{{ \"user_id\": {i + 1}, \"bot\": {(parts.Length == 1 ? "true" : "false")}, \"hero\": \"{parts[0]}\", \"hero_skin\": 1, \"weapon\": \"{parts[0]}Weapon\", \"team\": {i + 1}{token} }}";
            });
            // The Guid in the name keeps each test's match file distinct.
            var file = Path.Combine(Path.GetTempPath(), $"arena-test-{Guid.NewGuid():N}.json");
            File.WriteAllText(file, $"{{ \"id\": 5, \"mode\": \"sole_survival\", \"players\": [{string.Join(",", list)}], \"betting_rewards\": {bettingRewards} }}");
            ArenaViewModel.MatchFilePath = file;

            var game = new TestGame();
            var scene = MatchScene.Build();
            game.Network = scene.GetComponentInChildren<NetworkManager>();
            game.Room = scene.GetComponentInChildren<PvpGameplayRoomController>();
            game.Run = game.Room.StartRoom(5);
            return game;
        }

        public void Join(string token)
        {
            Network.ClientManager.Broadcast(new TokenBroadcast { token = token });
        }

        public void Tick(float seconds)
        {
            // Runs about seconds / Step frames; because the time is summed in floats, the frame
            // count can be off by one.
            for (var t = 0f; t < seconds; t += Step)
            {
                PlayerLoop.Tick(Step);
            }
        }

        public bool TickUntil(Func<bool> done, float maxSeconds)
        {
            // done is checked before each frame, so a condition that is already true runs no
            // frame; the final done() call reports the state after the last frame.
            for (var t = 0f; t < maxSeconds && !done(); t += Step)
            {
                PlayerLoop.Tick(Step);
            }
            return done();
        }

        /// <summary>
        /// Controller is null until a game controller exists, so this check keeps waiting instead
        /// of throwing.
        /// </summary>
        public bool TickUntilState(GameState state, float maxSeconds = 40f) => TickUntil(() => Controller != null && Controller.GetCurrentState() == (int)state, maxSeconds);

        public ArenaHero Hero(int userId) => Entities.GetUserHero(userId);
    }
}
