/*
 * Runs short matches through TestGame and checks hero behaviour: spawn data and spell slots,
 * movement under move input and status locks, damage, shields, healing and death, and one Jack
 * skill recast. Each test builds its own match with StartPlaying, which fails early if the game
 * never reaches Playing. It then drives heroes directly or through the controller's move command
 * and advances time with Tick. Heroes are fetched by player id, which follows the order of the
 * entries passed to Start, starting at 1.
 */
using System.Linq;
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;
using UnityEngine;
using Xunit;

namespace ArenaMode.Tests
{
    // Heroes made by the match's own creators (humans who never join stand still).
    public class HeroTests
    {
        /// <summary>
        /// Starts a match for the given name:token entries and ticks until GameState.Playing;
        /// asserting here makes a stuck start fail at setup instead of in a later, less clear
        /// assertion.
        /// </summary>
        private static TestGame StartPlaying(params string[] players)
        {
            var game = TestGame.Start(players);
            Assert.True(game.TickUntilState(GameState.Playing));
            return game;
        }

        /// <summary>
        /// Sends a move command through the controller, as player input would; a zero vector with
        /// pressing false is how these tests release the stick.
        /// </summary>
        private static void Move(TestGame game, int userId, float x, float z, bool pressing = true)
        {
            ((ArenaPvpGameplayController)game.Controller).CommandCharacterMove(userId, new MoveInputData { inputDirection = new Vector2(x, z), isPressing = pressing });
        }

        [Fact]
        public void EachHeroSpawnsAtASpawnPointWithItsDataStatsAndSpells()
        {
            // One entry per hero type; index i becomes the token suffix, and i + 1 is the player
            // id used by game.Hero.
            var names = new[] { "Fox", "Bufeno", "Buck", "Jack", "Luna", "Ly" };
            var game = StartPlaying(names.Select((n, i) => $"{n}:t{i}").ToArray());
            // Spawn points are matched by index, so player i + 1 is expected at spawn point i.
            var spawnPoints = Object.FindObjectOfType<MapObjectController>().SpawnPoints;
            for (var i = 0; i < names.Length; i++)
            {
                var hero = game.Hero(i + 1);
                Assert.Equal(names[i], hero.CharacterData.ID);
                Assert.Equal(spawnPoints[i].position, hero.Transform.Position);
                // A fresh hero carries no stat modifiers, so its totals equal its base stats and
                // its HP starts full.
                Assert.Equal(hero.CharacterData.BaseStats.HP, hero.Stats.GetStatTotal(CharacterStatType.HP));
                Assert.Equal(hero.CharacterData.BaseStats.MoveSpeed, hero.Stats.GetStatTotal(CharacterStatType.MoveSpeed));
                Assert.Equal(hero.GetMaxHp(), hero.GetCurrentHp());
                Assert.Same(hero, hero.GetNormalAttackSpell().SpellOwner);
                // Slots 0 to 2 must hold three skills owned by the hero, and slot 3 must be empty.
                for (var slot = 0; slot < 3; slot++)
                {
                    Assert.Same(hero, hero.GetSpellByIndex(slot).SpellOwner);
                }
                Assert.Null(hero.GetSpellByIndex(3));
                Assert.NotNull(hero.EquippedWeapon);
            }
            // Jack and Ly get their own subclasses, which other tests cast to.
            Assert.IsType<JackHero>(game.Hero(4));
            Assert.IsType<LyHero>(game.Hero(6));
        }

        [Fact]
        public void HeroMovesAtMoveSpeedFacingItsWayAndLocksHoldIt()
        {
            var game = StartPlaying("Fox:t1", "Bufeno:t2");
            var fox = game.Hero(1);
            var start = fox.Transform.Position;
            // Moving along +x for one second; the 3.3 to 3.7 window brackets Fox's base move speed
            // with room for tick granularity, z must not drift, and the face turns to +x.
            Move(game, 1, 1, 0);
            game.Tick(1f);
            Assert.InRange(fox.Transform.Position.x - start.x, 3.3f, 3.7f);
            Assert.Equal(start.z, fox.Transform.Position.z, 3);
            Assert.True(fox.Transform.FaceDirection.x > 0.99f);

            // Releasing input must stop the hero at once, with no drift over the next half second.
            Move(game, 1, 0, 0, false);
            var stopped = fox.Transform.Position;
            game.Tick(0.5f);
            Assert.Equal(stopped, fox.Transform.Position);

            // Both statuses must block move input entirely; each modifier is removed and input
            // released afterwards, so the next case starts from the same stopped point.
            foreach (var status in new[] { CharacterStatusType.LockMovement, CharacterStatusType.Stun })
            {
                var modifier = new CharacterStatusModifier(status, true);
                fox.AddStatusModifier(modifier);
                Move(game, 1, 1, 0);
                game.Tick(0.5f);
                Assert.Equal(stopped, fox.Transform.Position);
                fox.RemoveStatusModifier(modifier);
                Move(game, 1, 0, 0, false);
            }

            // LockRotation: moves but keeps facing; a -50% MoveSpeed modifier halves the speed
            fox.AddStatusModifier(new CharacterStatusModifier(CharacterStatusType.LockRotation, true));
            fox.AddStatModifier(new CharacterStatModifier(CharacterStatType.MoveSpeed, 0, 0, -50));
            Move(game, 1, 0, 1);
            game.Tick(1f);
            // Half speed for one second gives half the first window, 1.65 to 1.85 along z, while
            // the face stays on +x from the first move.
            Assert.InRange(fox.Transform.Position.z - stopped.z, 1.65f, 1.85f);
            Assert.True(fox.Transform.FaceDirection.x > 0.99f);
        }

        [Fact]
        public void DamageLowersHpHealStopsAtMaxAndDeathFiresOnce()
        {
            // A third hero means Fox's death still leaves two heroes, so the match keeps running
            // while the test checks Fox.
            var game = StartPlaying("Fox:t1", "Bufeno:t2", "Buck:t3");
            var fox = game.Hero(1);
            var bufeno = game.Hero(2);
            var damaged = 0f;
            var deaths = 0;
            IArenaEntity killer = null;
            // The handlers add up the damage reported and record the suspect passed to the death
            // event.
            fox.onUnitTakeDamage += (unit, damage) => damaged += damage;
            fox.onUnitDie += (suspect, victim) => { deaths++; killer = suspect; };

            // Fox starts at 1000 HP here: 1000 - 300 = 700, and a 500 heal then stops at 1000
            // instead of reaching 1200.
            fox.TakeDamage(bufeno, 300);
            Assert.Equal(700, fox.GetCurrentHp());
            Assert.Equal(300, damaged);
            fox.TakeHeal(bufeno, 500);
            Assert.Equal(1000, fox.GetCurrentHp());

            // a shield (virtual HP) absorbs first; CanTakeDamage = false ignores the hit
            fox.Attributes.SetCurrentVirtualHp(200);
            // With a 200 shield, the 300 hit drains the shield to 0 and the remaining 100 reaches
            // HP, taking it from 1000 to 900.
            fox.TakeDamage(bufeno, 300);
            Assert.Equal(900, fox.GetCurrentHp());
            Assert.Equal(0, fox.Attributes.CurrentVirtualHP);
            var immune = new CharacterStatusModifier(CharacterStatusType.CanTakeDamage, false);
            fox.AddStatusModifier(immune);
            fox.TakeDamage(bufeno, 300);
            Assert.Equal(900, fox.GetCurrentHp());
            fox.RemoveStatusModifier(immune);

            // 5000 takes Fox to 0 and kills it; the 10 hit after death and the explicit Die(null)
            // must not fire the death event again, and the killer stays Bufeno from the lethal
            // hit.
            fox.TakeDamage(bufeno, 5000);
            fox.TakeDamage(bufeno, 10);
            fox.Die(null);
            Assert.True(fox.IsDead());
            Assert.Equal(0, fox.GetCurrentHp());
            Assert.Equal(1, deaths);
            Assert.Same(bufeno, killer);
            // A heal after death is ignored, and two more seconds of ticks must bring no HP back.
            fox.TakeHeal(bufeno, 100);
            game.Tick(2f);
            Assert.Equal(0, fox.GetCurrentHp());
        }

        // Jack's skill-1 recast only switches the orbit: it must not leave him marked as casting.
        [Fact]
        public void JackOrbitRecastLeavesHimFreeToAttack()
        {
            var game = StartPlaying("Jack:t1", "Fox:t2");
            var jack = game.Hero(1);
            var skill = jack.GetSpellByIndex(0);
            jack.CastSpell(0, Vector3.forward, false);
            // Waits up to 2 s for the first cast to reach Channeling; the next cast is the recast
            // under test.
            Assert.True(game.TickUntil(() => skill.CurrentState == (int)BaseSpellState.Channeling, 2f));
            jack.CastSpell(0, Vector3.forward, false);
            Assert.Equal((int)BaseSpellState.Channeling, skill.CurrentState);
            // A null CastingSpell and CanAttack true show that the recast did not claim the
            // caster.
            Assert.Null(jack.CastingSpell);
            Assert.True(jack.CanAttack());
        }
    }
}
