/*
 * Runs one match headlessly. It reads a match from a JSON file, picks the match by an optional id,
 * builds the scene with host-mode networking and starts the room. It then ticks the player loop at
 * a fixed 30 fps step until the room's task completes. A background thread queues stdin lines,
 * which `HostScreen` runs on the loop thread just before each tick. The first non-bot player's
 * token is broadcast once, after the game controller reaches `WaitForPlayer`. Exit code 2 means
 * bad arguments or no matching match, 1 means the room task faulted, and 0 means success, with
 * `GameReturn` printed.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using APIManager.Data;
using ArenaMode.SolePvpGameplay;
using FishNet.Managing;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ArenaMode.Host
{
    // Plays Unity's part for one match: builds the scene, runs host-mode networking and the frame loop.
    public static class Program
    {
        /// <summary>
        /// One tick advances about 33.3 ms of game time. The same value paces the loop against the
        /// wall clock.
        /// </summary>
        private const float FrameStep = 1f / 30f;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project host -- <match.json> [gameId]");
                return 2;
            }

            var matchFile = Path.GetFullPath(args[0]);
            // Assigned before `MatchScene.Build`, so the path is already set while the scene is
            // being created.
            ArenaViewModel.MatchFilePath = matchFile;
            // Without a second argument the first match is used; a non-numeric second argument
            // makes `int.Parse` throw.
            var match = FindMatch(JToken.Parse(File.ReadAllText(matchFile)), args.Length > 1 ? int.Parse(args[1]) : null);
            if (match == null)
            {
                Console.Error.WriteLine($"No match {(args.Length > 1 ? args[1] : "")} in {matchFile}");
                return 2;
            }

            var gameId = (int)match["id"];
            // Takes the first player whose `bot` flag is missing or false. The token is null when
            // there is no such player or no players array, and then no token is ever broadcast.
            var token = (string)match["players"]?.FirstOrDefault(p => !((bool?)p["bot"] ?? false))?["token"];

            var scene = MatchScene.Build();
            var networkManager = scene.GetComponentInChildren<NetworkManager>();
            var room = scene.GetComponentInChildren<PvpGameplayRoomController>();

            var run = room.StartRoom(gameId);
            var commands = ReadCommands();
            var screen = new HostScreen();
            var clock = Stopwatch.StartNew();
            var frames = 0L;

            while (!run.IsCompleted)
            {
                // The token goes out only once the game controller exists and is waiting for
                // players. Clearing it afterwards keeps it from being sent again on later frames.
                if (token != null && AGameController.Instance != null && AGameController.Instance.GetCurrentState() == (int)GameState.WaitForPlayer)
                {
                    networkManager.ClientManager.Broadcast(new TokenBroadcast { token = token });
                    token = null;
                }

                // Every queued command is drained before the tick, so commands read during a frame
                // take effect in that frame.
                while (commands.TryDequeue(out var command))
                {
                    screen.Execute(command);
                }

                PlayerLoop.Tick(FrameStep);
                frames++;
                // The target time is frames × 33.3 ms. For example, after 30 frames the target is
                // 1000 ms; if 980 ms have passed, the loop sleeps 20 ms. When the loop is behind,
                // it does not sleep and ticks again at once.
                var wait = (long)(frames * FrameStep * 1000) - clock.ElapsedMilliseconds;
                if (wait > 0)
                {
                    Thread.Sleep((int)wait);
                }
            }

            if (run.IsFaulted)
            {
                Console.Error.WriteLine(run.Exception);
                return 1;
            }

            Console.WriteLine($"GameReturn {run.Result.GameReturn}");
            return 0;
        }

        // The file holds one match, an array of matches, or { "matches": [...] }
        private static JToken FindMatch(JToken root, int? gameId)
        {
            // Accepts a bare array, an object with a `matches` array, or a single match object,
            // which is wrapped in a one-element array.
            var matches = root as JArray ?? root["matches"] as JArray ?? new JArray(root);
            // When an id is given, entries without an `id` never match, and null is returned if
            // nothing matches.
            return gameId == null ? matches.FirstOrDefault() : matches.FirstOrDefault(m => (int?)m["id"] == gameId);
        }

        private static ConcurrentQueue<string> ReadCommands()
        {
            var queue = new ConcurrentQueue<string>();
            // A background thread does not keep the process alive. `ReadLine` returns null at end
            // of input, which ends the thread.
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    queue.Enqueue(line);
                }
            }) { IsBackground = true };
            reader.Start();
            return queue;
        }
    }
}
