/*
 * Checks the map inside running matches: placeholders replaced by props, a crate that breaks into
 * a power-up, the healing point, bushes hiding heroes, hard props and the boundary stopping shots,
 * walks and dashes, and the shrinking dead zone. Play starts a seeded match of Bufeno and Fox and
 * stores it in the game field, which Place uses, so Play must run before Place. Place moves a hero
 * and ticks 0.1 s so the new position takes effect before the next check. Many assertions use
 * fixed coordinates from the loaded map.
 */
using System.Collections.Generic;
using System.Linq;
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ArenaMode.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Set by Play and read by Place and the tests.
        /// </summary>
        private TestGame game;

        private TestGame Play(bool joinFirst = false)
        {
            // Seeding before the start keeps random choices in the match the same on every run.
            Random.InitState(3);
            game = TestGame.Start("Bufeno:t1", "Fox:t2");
            // With joinFirst, token t1 joins while players are awaited, so Bufeno, player 1, is
            // joined before play starts.
            if (joinFirst)
            {
                game.TickUntilState(GameState.WaitForPlayer);
                game.Join("t1");
            }
            Assert.True(game.TickUntilState(GameState.Playing));
            return game;
        }

        private void Place(IArenaEntity hero, float x, float z)
        {
            hero.SetPosition(new Vector3(x, 0, z));
            game.Tick(0.1f);
        }

        [Fact]
        public void PlaceholdersBecomePropsAndDropCrateBreaksIntoCollectablePowerUp()
        {
            Play();
            // After the start no placeholder remains, and the map yields 4 crates and 1 healing
            // point.
            Assert.True(Object.FindObjectsOfType<PropPlaceHolder>().Length == 0);
            Assert.Equal(4, game.Entities.GetEntities().OfType<LevelCrateProp>().Count());
            Assert.Equal(1, game.Entities.GetEntities().OfType<LevelHealingPointProp>().Count());

            var vfx = new List<string>();
            // Collects the id of every vfx shown while the listener is registered.
            void OnVfx(object data) => vfx.Add(((ShowVfxData)data).vfxId);
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.ShowGameVfx, OnVfx);
            var hero = game.Hero(1);
            // Picks the crate at (-4,0,0) and checks that its model is turned 45 degrees.
            var crate = game.Entities.GetEntities().OfType<LevelCrateProp>().First(c => c.Transform.Position == new Vector3(-4, 0, 0));
            Assert.True(crate.Model.transform.localRotation == Quaternion.Euler(0, 45, 0));
            var shooter = game.Hero(2);
            // Fox stands 3 units along +z from the crate and attacks toward -z, bringing it below
            // 300 HP.
            Place(shooter, -4, 3f);
            shooter.Attack(Vector3.back, false);
            game.Tick(0.5f);
            Assert.True(crate.CurrentHP < 300);
            Place(hero, -4, 1.5f);
            // The crate's head UI shows its HP rounded up, so 212.4 shows as 213.
            Assert.Equal(Mathf.CeilToInt(crate.CurrentHP).ToString(), crate.GetComponentInChildren<CharacterHeadUI>().textHp.text);

            // Bufeno attacks on every tick until the crate dies, for up to 10 s; the extra 0.2 s
            // lets the destroy vfx and the power-up appear.
            Assert.True(game.TickUntil(() => { hero.Attack(Vector3.back, false); return crate.IsDead(); }, 10));
            game.Tick(0.2f);
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.ShowGameVfx, OnVfx);
            Assert.Contains("CrateDestroy", vfx);
            Assert.False(game.Entities.GetEntities().Contains(crate));
            var powerUp = game.Entities.GetEntities().OfType<PowerUpEntity>().Single();

            var atk = hero.Stats.GetStatTotal(CharacterStatType.ATK);
            // Walking onto the crate's old spot collects the single power-up, which adds 20 ATK.
            Place(hero, -4, 0);
            Assert.True(powerUp.ShouldRemoved || powerUp.IsRemoved);
            Assert.Equal(1, hero.GetComponent<PowerUpCollector>().PowerUpCount);
            Assert.Equal(atk + 20, hero.Stats.GetStatTotal(CharacterStatType.ATK));
            Assert.Equal(2, Object.FindObjectsOfType<GrassBushProp>().Count(b => b.GetComponent<Animator>().GetParameter("wave") is true));
        }

        [Fact]
        public void HealingPointHealsItsPercentThenWaitsItsCooldown()
        {
            Play();
            var hero = game.Hero(2);
            // Fox loses 500 HP before standing on the healing point at (0,-7).
            hero.TakeDamage(null, 500, false);
            Place(hero, 0, -7);

            // Ticks in Step increments for up to the given seconds and returns the first
            // single-tick HP gain over 100, or 0 if none, so only the heal pulse counts.
            float Jump(float seconds)
            {
                for (var t = 0f; t < seconds; t += TestGame.Step)
                {
                    var before = hero.GetCurrentHp();
                    game.Tick(TestGame.Step);
                    if (hero.GetCurrentHp() - before > 100)
                    {
                        return hero.GetCurrentHp() - before;
                    }
                }
                return 0;
            }

            // The first pulse within 11 s heals 200; after another 300 damage no pulse comes
            // within 9 s, and one follows within the next 2 s.
            Assert.Equal(200, Jump(11), 0);
            hero.TakeDamage(null, 300, false);
            Assert.Equal(0, Jump(9));
            Assert.Equal(200, Jump(2), 0);
        }

        [Fact]
        public void BushHidesHeroFromFarEnemyUntilNearOrHit()
        {
            Play(joinFirst: true);
            var viewer = game.Hero(1);
            var hidden = game.Hero(2);
            // Fox sits in a bush at (-7,3) and Bufeno stands 6 away at (-1,3): Fox is hidden, its
            // model is off and the bush graphic is on.
            Place(hidden, -7, 3);
            Place(viewer, -1, 3);
            Assert.True(hidden.BushVisionHandler.IsInBush);
            Assert.False(hidden.BushVisionHandler.CanBeSeen(viewer));
            Assert.True(hidden.IsShowBushGraphic);
            Assert.False(hidden.Model.activeSelf);

            // From 2 units away Bufeno sees Fox; back at 6 units, Fox is hidden again.
            Place(viewer, -5, 3);
            Assert.True(hidden.BushVisionHandler.CanBeSeen(viewer));
            Assert.True(hidden.Model.activeSelf);
            Place(viewer, -1, 3);
            Assert.False(hidden.BushVisionHandler.CanBeSeen(viewer));
            // Bufeno passes through (-6,3) and stops at (-4.5,3), outside the bush, and still sees
            // Fox from 2.5 away.
            Place(viewer, -6, 3);
            Place(viewer, -4.5f, 3);
            Assert.False(viewer.BushVisionHandler.IsInBush);
            Assert.True(hidden.BushVisionHandler.CanBeSeen(viewer));
            Place(viewer, -1, 3);

            // A hit reveals Fox even from 6 away, and the reveal is over by 1.2 s later.
            hidden.TakeDamage(viewer, 10);
            Assert.True(hidden.BushVisionHandler.CanBeSeen(viewer));
            game.Tick(1.2f);
            Assert.False(hidden.BushVisionHandler.CanBeSeen(viewer));

            // Out at (20,3) Fox is no longer in a bush and no longer shows the bush graphic.
            Place(hidden, 20, 3);
            Assert.False(hidden.BushVisionHandler.IsInBush);
            Assert.False(hidden.IsShowBushGraphic);
        }

        [Fact]
        public void HardPropAndBoundaryStopBulletsAndDashes()
        {
            Play();
            var shooter = game.Hero(2);
            var target = game.Hero(1);
            var hp = target.GetCurrentHp();
            // A shot toward +z from (3,4) at the target at (3,9.5) is blocked, so HP stays; the
            // same shot along x = -2 gets through.
            Place(shooter, 3, 4);
            Place(target, 3, 9.5f);
            shooter.Attack(Vector3.forward, false);
            game.Tick(1f);
            Assert.Equal(hp, target.GetCurrentHp());

            Place(shooter, -2, 4);
            Place(target, -2, 9.5f);
            shooter.Attack(Vector3.forward, false);
            game.Tick(1f);
            Assert.True(target.GetCurrentHp() < hp);

            // Fox's skill 1 from x = 11 toward +x must end past 11.5 but short of 14, stopped at
            // the boundary.
            Place(shooter, 11, 0);
            shooter.CastSpell(0, Vector3.right, false);
            game.Tick(1.5f);
            Assert.True(shooter.Transform.Position.x > 11.5f && shooter.Transform.Position.x < 14f);
        }

        [Fact]
        public void WalkingStopsAtBoundaryAndCrateFacesAndSlidesAlongThem()
        {
            Play();
            var hero = game.Hero(2);
            Place(hero, 0, -12);
            // Walking toward +x and -z from (0,-12), z stops between -13.5 and -13.3 while x keeps
            // growing past 2.5, so the hero slides along the boundary.
            hero.SetMoving(new Vector3(1, 0, -1));
            game.Tick(1.5f);
            Assert.InRange(hero.Transform.Position.z, -13.5f, -13.3f);
            Assert.True(hero.Transform.Position.x > 2.5f);

            // The crate at (0,0,-4) blocks a walk toward -z from (0,-2), holding Fox near z =
            // -2.8; once the crate is dead the same walk carries Fox past z = -5.
            var crate = game.Entities.GetEntities().OfType<LevelCrateProp>().First(c => c.Transform.Position == new Vector3(0, 0, -4));
            Place(hero, 0, -2);
            hero.SetMoving(Vector3.back);
            game.Tick(1f);
            Assert.InRange(hero.Transform.Position.z, -2.9f, -2.7f);
            crate.TakeDamage(hero, 1000);
            game.Tick(1f);
            Assert.True(crate.IsDead() && hero.Transform.Position.z < -5);
        }

        [Fact]
        public void DeadZoneShrinksInStepsAndDamagesHeroesOutside()
        {
            Play();
            var zone = Object.FindObjectOfType<DeadZoneEntity>();
            var inside = game.Hero(1);
            var outside = game.Hero(2);
            Place(inside, 0, 0);
            Place(outside, 15, 0);
            var hp = outside.GetCurrentHp();
            // At 4.5 s the safe size is still 100 and the hero outside is unharmed; by 10.1 s it
            // is 90 with the boundary scaled to 1.31, and 3 s later the outside hero has lost at
            // least 100 HP while the inside one is full.
            game.Tick(4.5f);
            Assert.Equal(100, zone.CurrentSafeZoneSize);
            Assert.Equal(hp, outside.GetCurrentHp(), 0);

            game.Tick(5.6f);
            Assert.Equal(90, zone.CurrentSafeZoneSize);
            Assert.Equal(1.31f, zone.transform.Find("Boundary").localScale.x, 3);
            game.Tick(3f);
            Assert.True(outside.GetCurrentHp() <= hp - 100);
            Assert.Equal(inside.GetMaxHp(), inside.GetCurrentHp());
            // Zone damage leaves the outside hero unrevealed, unlike the hit in the bush test.
            Assert.False(outside.BushVisionHandler.IsRevealed);

            // Another 10 s brings a second drop of 10, to 80.
            game.Tick(10f);
            Assert.Equal(80, zone.CurrentSafeZoneSize);
        }
    }
}
