/*
 * Each test starts a match through TestGame, advances simulated time with its tick methods, and
 * checks what a bot-driven hero does. The first two tests let the bot's behaviour tree run: it
 * closes on and hits an enemy, stands still until play begins, stops while stunned and stops for
 * good once dead. The third test disables the tree and drives single tasks and the map helper by
 * hand. BotOf finds the bot script steering a hero, and Tasks with TaskOf walk that bot's tree to
 * reach a task by its type.
 */
using System.Collections.Generic;
using System.Linq;
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ArenaMode.Tests
{
    public class BotTests
    {
        /// <summary>
        /// First throws InvalidOperationException when no bot script in the scene controls the
        /// given hero.
        /// </summary>
        private static BaseBotScript BotOf(IArenaCharacter hero) =>
            Object.FindObjectsOfType<BaseBotScript>().First(b => b.Supporter.ControllingCharacter == hero);

        /// <summary>
        /// Walks the tree in pre-order: the node itself, then each child's whole subtree in order,
        /// so a task that is not a ParentTask yields only itself.
        /// </summary>
        private static IEnumerable<Task> Tasks(Task task) =>
            new[] { task }.Concat(task is ParentTask parent ? parent.children.SelectMany(Tasks) : Enumerable.Empty<Task>());

        /// <summary>
        /// Returns the first task of type T in that pre-order walk, and throws if the tree holds
        /// none.
        /// </summary>
        private static T TaskOf<T>(BaseBotScript bot) where T : Task =>
            Tasks(bot.GetComponent<BehaviorTree>().RootTask).OfType<T>().First();

        [Fact]
        public void BotMovesToAndDamagesEnemy()
        {
            // A fixed seed makes the bot's random choices repeat on every run.
            Random.InitState(5);
            var game = TestGame.Start("Bufeno", "Fox:t2");
            Assert.True(game.TickUntilState(GameState.Playing));
            var bot = game.Hero(1);
            var enemy = game.Hero(2);
            // Places the enemy 7 units along x from the bot, so the bot has to move before it can
            // land a hit.
            enemy.SetPosition(bot.Transform.Position + new Vector3(7, 0, 0));
            var hp = enemy.GetCurrentHp();

            Assert.True(game.TickUntil(() => enemy.GetCurrentHp() < hp, 10));
            // The gap has shrunk from 7 to under 6, which shows the bot walked toward its target.
            Assert.True((enemy.Transform.Position - bot.Transform.Position).magnitude < 6);
        }

        [Fact]
        public void BotWaitsForPlayAndStopsWhenStunnedOrDead()
        {
            var game = TestGame.Start("Bufeno", "Fox:t2");
            Assert.True(game.TickUntilState(GameState.WaitForPlayer));
            var bot = game.Hero(1);
            game.Hero(2).gameObject.AddComponent<CharacterAISupporter>(); // not a bot: its stats still change
            game.Hero(2).AddStatModifier(new CharacterStatModifier(CharacterStatType.ATK, 0, 1, 0));
            var spawn = bot.Transform.Position;
            Assert.True(game.TickUntilState(GameState.Playing));
            // Vector3 == allows a tiny tolerance, so this checks that the bot did not move while
            // the match waited for players.
            Assert.True(bot.Transform.Position == spawn);
            game.Hero(2).SetPosition(bot.Transform.Position + new Vector3(7.5f, 0, 0));
            // Ticks the given time and reports movement above 0.1 units, because a squared
            // distance of 0.01 equals 0.1.
            bool Moves(float seconds)
            {
                var start = bot.Transform.Position;
                game.Tick(seconds);
                return (bot.Transform.Position - start).sqrMagnitude > 0.01f;
            }

            Assert.True(game.TickUntil(() => Moves(0.2f), 5));
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeBuff, new TakeBuffData(game.Hero(2), bot, "Bufeno_Stun"));
            // The stun is posted through the shared event bus, and a bot that moves during the
            // next 0.9 seconds would fail here.
            Assert.False(Moves(0.9f));
            Assert.True(game.TickUntil(() => Moves(0.2f), 5));

            // A null source with 100000 damage is enough to kill the hero outright.
            bot.TakeDamage(null, 100000);
            Assert.True(bot.IsDead());
            game.Tick(0.1f);
            Assert.False(Moves(2));
            // Death has to stop the behaviour tree itself, not only the movement.
            Assert.False(BotOf(bot).GetComponent<BehaviorTree>().IsRunning);
        }

        [Fact]
        public void BotTasksFilterTargetsCheckRangePickCratePositionAndGateByCooldown()
        {
            var game = TestGame.Start("Fox", "Bufeno:t2", "Buck:t3");
            Assert.True(game.TickUntilState(GameState.Playing));
            var bot = game.Hero(1);
            var near = game.Hero(2);
            var far = game.Hero(3);
            var script = BotOf(bot);
            // With the tree disabled, only the manual task calls below act, so nothing moves the
            // heroes between Put calls.
            script.GetComponent<BehaviorTree>().DisableBehavior();
            game.Tick(0.1f);

            void Put(IArenaEntity entity, float x, float z) => entity.SetPosition(new Vector3(x, 0, z));
            var find = TaskOf<ArenaBotFindAvailableTarget>(script);
            // Ticks first so the new positions take effect, then runs one OnStart and OnUpdate
            // pass and reads the target the task stored.
            GameObject Find()
            {
                game.Tick(0.1f);
                find.OnStart();
                find.OnUpdate();
                return find.storeValue.Value;
            }

            Put(bot, -1, 3);
            Put(near, -4, 3);
            Put(far, 4, 3);
            // Bot at x = -1: near is 3 away and far is 5 away, so the closer one wins.
            Assert.True(Find() == near.gameObject);
            Put(near, -7, 3);
            // With near now 6 away, only far at 5 is picked, which puts the search limit somewhere
            // between 5 and 6.
            Assert.True(Find() == far.gameObject);
            Put(far, 8, 3);
            // Far at 9 and near at 6 are both out of reach, so no target is stored.
            Assert.True(Find() == null);

            var inRange = TaskOf<ArenaBotCheckTargetIsInRange>(script);
            inRange.target.Value = near.gameObject;
            Put(near, 1, 3);
            // Bot at x = -1 and target at x = 1 is a distance of 2, inside range, while x = 2
            // gives 3 and fails.
            Assert.Equal(TaskStatus.Success, inRange.OnUpdate());
            Put(near, 2, 3);
            Assert.Equal(TaskStatus.Failure, inRange.OnUpdate());

            var helper = BotMapHelper.Instance;
            // With the first point at (-4, 0, 0) and the second 5 along +z or -z, the result's z
            // is 1.5 on the second point's side.
            Assert.Equal(1.5f, helper.GetCrateAttackPosition(new Vector3(-4, 0, 0), new Vector3(-4, 0, 5), 2f).z);
            Assert.Equal(-1.5f, helper.GetCrateAttackPosition(new Vector3(-4, 0, 0), new Vector3(-4, 0, -5), 2f).z);
            // The first point (9, 0, 9) against the origin comes back unchanged.
            Assert.True(helper.GetCrateAttackPosition(new Vector3(9, 0, 9), Vector3.zero, 2f) == new Vector3(9, 0, 9));

            // After OnStart the stored result stays true at 2.8 seconds and turns false by 3.2
            // seconds, so the gate reopens between those times.
            var cooldown = TaskOf<ArenaBotActionTimeCooldown>(script);
            cooldown.OnStart();
            Assert.Equal(TaskStatus.Success, cooldown.OnUpdate());
            Assert.True(cooldown.storeResult.Value);
            game.Tick(2.8f);
            Assert.True(cooldown.storeResult.Value);
            game.Tick(0.4f);
            Assert.False(cooldown.storeResult.Value);
        }
    }
}
