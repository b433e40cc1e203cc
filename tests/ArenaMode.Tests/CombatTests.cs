/*
 * Each test builds a match with Arena and places heroes along x with Put. It then attacks, casts,
 * posts buffs or damage, ticks the game, and compares lost HP with Reduced, the tests' own copy of
 * the defence formula. Events go through the shared coreGameplay event manager. Listen collects
 * the payloads of one event id until its stop action runs, and each test calls stop so its
 * listener does not keep filling a list after the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ArenaMode.Tests
{
    // Normal attacks and combat rules, on still heroes (humans who never join)
    public class CombatTests
    {
        private static TestGame Arena(params string[] heroes)
        {
            // Gives every hero its own team: Arena("Bufeno", "Fox") starts "Bufeno:t0" and
            // "Fox:t1".
            var game = TestGame.Start(heroes.Select((hero, i) => $"{hero}:t{i}").ToArray());
            Assert.True(game.TickUntilState(GameState.Playing));
            var none = new[] { CharacterStatType.CritRate, CharacterStatType.EvadeRate, CharacterStatType.HpRegen }; // a hit is ATK * 100 / (100 + DEF)
            for (var i = 1; i <= heroes.Length; i++)
            {
                // A flat -10 on crit rate, evade rate and HP regen, which the tests below treat as
                // no crits, no misses and no healing, so each hit equals Reduced.
                game.Hero(i).AddStatModifiers(none.Select(stat => new CharacterStatModifier(stat, 0, -10, 0)));
            }
            return game;
        }

        private static void Stat(ArenaHero hero, CharacterStatType type, float flat) => hero.AddStatModifier(new CharacterStatModifier(type, 0, flat, 0));

        private static ArenaHero Put(TestGame game, int id, float x, float z = 0)
        {
            var hero = game.Hero(id);
            hero.Transform.SetPosition(new Vector3(x, 0, z));
            return hero;
        }

        /// <summary>
        /// For 100 damage against 25 DEF this gives 100 * 100 / 125 = 80.
        /// </summary>
        private static float Reduced(float damage, ArenaHero target) => damage * 100f / (100f + target.Stats.GetStatTotal(CharacterStatType.DEF));

        private static float Lost(ArenaHero hero) => hero.GetMaxHp() - hero.GetCurrentHp();

        private static void Buff(ArenaHero from, ArenaHero target, string id, object data = null) => Post(CoreGameplayEventID.EntityTakeBuff, new TakeBuffData(from, target, id, data));

        private static void Post(CoreGameplayEventID id, object data) => ArenaNetworkEventManager.coreGameplay.PostEvent(id, data);

        /// <summary>
        /// Casts every payload of the event id to T. The same add delegate instance is what stop
        /// removes, which is why it is held in a local.
        /// </summary>
        private static List<T> Listen<T>(CoreGameplayEventID id, out Action stop)
        {
            var list = new List<T>();
            Action<object> add = data => list.Add((T)data);
            ArenaNetworkEventManager.coreGameplay.RegisterListener(id, add);
            stop = () => ArenaNetworkEventManager.coreGameplay.RemoveListener(id, add);
            return list;
        }

        [Fact]
        public void MeleeAimsAtTheNearestEnemyOnZeroDirectionAndHitsInItsArc()
        {
            var game = Arena("Bufeno", "Fox", "Buck");
            var bufeno = Put(game, 1, 0);
            var fox = Put(game, 2, 1.5f);
            var buck = Put(game, 3, -2.2f);
            bufeno.Transform.SetRotation(Quaternion.LookRotation(Vector3.left)); // facing Buck, in reach too
            // A zero direction lets the attack pick its own aim. Fox at 1.5 is nearer than Buck at
            // 2.2, so the rotation toward Buck is overridden.
            bufeno.Attack(Vector3.zero, true);
            game.Tick(0.5f);
            Assert.Equal(Reduced(bufeno.GetAttackDamage(), fox), Lost(fox), 2);
            // Buck sits outside the arc aimed at Fox, so he loses nothing.
            Assert.Equal(0, Lost(buck));
        }

        [Fact]
        public void LySlashReachesPastTheArcAndSkill3AddsItsBonus()
        {
            var game = Arena("Ly", "Fox");
            // Ly at -1.5 and Fox at 1.8 are 3.3 apart, a distance the slash has to cover.
            var ly = (LyHero)Put(game, 1, -1.5f);
            var fox = Put(game, 2, 1.8f);
            ly.Attack(Vector3.right, false);
            game.Tick(0.6f);
            var hit = Reduced(ly.GetAttackDamage(), fox);
            Assert.Equal(hit, Lost(fox), 2);

            // Casting the third skill (index 2) is what makes GetSkill3BonusAttackDamage positive
            // for the next attack.
            ly.CastSpell(2, Vector3.zero, false);
            game.Tick(0.5f);
            Assert.True(ly.GetSkill3BonusAttackDamage() > 0);
            ly.Attack(Vector3.right, false);
            game.Tick(0.6f);
            // Total loss is the first plain hit plus a second hit of attack damage with the skill
            // 3 bonus, each reduced by Fox's DEF.
            Assert.Equal(hit + Reduced(ly.GetAttackDamage() + ly.GetSkill3BonusAttackDamage(), fox), Lost(fox), 2);

            // Picks the crate whose position is within Vector3 tolerance of (-4, 0, 0).
            var crate = game.Entities.GetEntities().OfType<LevelCrateProp>().First(c => c.Transform.Position == new Vector3(-4, 0, 0));
            // Ly now stands 3.5 units along +z from the crate, and the attack below points toward
            // -z.
            Put(game, 1, -4, 3.5f);
            Assert.True(game.TickUntil(() => ly.CanAttack(), 1f));
            ly.Attack(Vector3.back, false); // out of the arc's reach: only the slash can hit the crate, which also stops it
            game.Tick(0.6f);
            Assert.True(crate.CurrentHP < 300);
        }

        [Fact]
        public void RangeBulletsFlyAndHitTheFirstUnitAmmoDropsThenReloads()
        {
            var game = Arena("Fox", "Bufeno", "Buck");
            // All three heroes sit on the x axis, so a bullet fired right meets Bufeno at 0.5
            // before Buck at 2.5.
            var fox = Put(game, 1, -2.5f);
            var bufeno = Put(game, 2, 0.5f);
            var buck = Put(game, 3, 2.5f);
            var gun = (RangeAttackSpell)fox.GetNormalAttackSpell();
            fox.Attack(Vector3.right, false);
            game.Tick(0.1f);
            // One shot takes the magazine from 3 to 2.
            Assert.Equal(2, gun.CurrentBulletCount);
            // Exactly one bullet is in flight, and it is held so its removal can be checked after
            // it hits.
            var bullet = Assert.Single(Object.FindObjectsOfType<BaseWeaponBullet>());
            game.Tick(0.5f);
            Assert.True(bullet.IsRemoved);
            Assert.Equal(Reduced(fox.GetAttackDamage(), bufeno), Lost(bufeno), 2);
            Assert.Equal(0, Lost(buck));

            // Two more shots spend the two bullets left.
            for (var i = 0; i < 2; i++)
            {
                Assert.True(game.TickUntil(() => fox.CanAttack(), 1f));
                fox.Attack(Vector3.right, false);
                game.Tick(0.2f);
            }
            Assert.Equal(0, gun.CurrentBulletCount);
            // An empty magazine leads to the Reload state, and no attack is possible during it.
            Assert.True(game.TickUntil(() => gun.CurrentState == (int)RangeAttackSpellState.Reload, 1f));
            Assert.False(fox.CanAttack());
            Assert.True(game.TickUntil(() => fox.CanAttack(), 2f));
            // Reloading refills the magazine to 3.
            Assert.Equal(3, gun.CurrentBulletCount);
        }

        [Fact]
        public void CritMultipliesDamageAndAMissShowsAsMissed()
        {
            var game = Arena("Bufeno", "Fox");
            var bufeno = Put(game, 1, 0);
            var fox = Put(game, 2, 1.5f);
            // Adding 10.4 to the -10 from Arena leaves each hero with a small positive crit or
            // evade rate.
            Stat(bufeno, CharacterStatType.CritRate, 10.4f);
            Stat(fox, CharacterStatType.EvadeRate, 10.4f);
            var hits = Listen<TakeDamageData>(CoreGameplayEventID.EntityTakeDamage, out var stopHits);
            var texts = Listen<WorldEventDamageTextData>(CoreGameplayEventID.TextServiceShowDamage, out var stopTexts);
            // With seed 4, the 12 attacks give a mix of misses, crits and plain hits.
            UnityEngine.Random.InitState(4);
            for (var i = 0; i < 12; i++)
            {
                bufeno.Attack(Vector3.right, false);
                game.Tick(1f);
            }
            stopHits();
            stopTexts();

            var normal = Reduced(bufeno.GetAttackDamage(), fox);
            var crit = normal * bufeno.Stats.GetStatTotal(CharacterStatType.CritDmgRate);
            // All three outcomes have to appear for the checks below to cover each of them.
            Assert.Equal(new[] { true, true, true }, new[] { hits.Any(h => h.isMissed), hits.Any(h => h.isCrit), hits.Any(h => !h.isCrit && !h.isMissed) });
            // A crit deals the plain reduced hit times Bufeno's CritDmgRate total.
            Assert.All(hits.Where(h => !h.isMissed), h => Assert.Equal(h.isCrit ? crit : normal, h.damage, 2));
            Assert.Equal(hits.Where(h => !h.isMissed).Sum(h => h.damage), Lost(fox), 1);
            // Every damage event has a damage text, in the same order and with the same missed
            // flag.
            Assert.Equal(hits.Select(h => h.isMissed), texts.Select(t => t.isMissed));
        }

        [Fact]
        public void BuffsTickEndResetAndStack()
        {
            var game = Arena("Fox", "Bufeno");
            var fox = Put(game, 1, -2);
            var bufeno = Put(game, 2, 2);
            var burn = AContentProvider.Instance.GetBuffData("Fox_Burn");
            var ticks = Listen<TakeDamageData>(CoreGameplayEventID.EntityTakeDamage, out var stop);
            Buff(fox, bufeno, "Fox_Burn");
            // Duration is divided by 1000 here, so the test reads it in milliseconds, and this
            // tick stops 0.1 seconds short of the end.
            game.Tick(burn.Duration / 1000f - 0.1f);
            Assert.Single(bufeno.BuffHandler.Buffs);
            game.Tick(0.2f);
            stop();
            Assert.Empty(bufeno.BuffHandler.Buffs);
            // One damage event is expected per Tick interval over the whole Duration, and together
            // they account for all HP lost.
            Assert.Equal(burn.Duration / burn.Tick, ticks.Count);
            Assert.Equal(ticks.Sum(t => t.damage), Lost(bufeno), 1);

            Buff(fox, bufeno, "Fox_Burn");
            game.Tick(0.5f);
            Buff(fox, bufeno, "Fox_Burn"); // max stack 1: the same buff starts over
            // Timed from the second application: the buff is still there 0.4 seconds after the
            // first one would have ended, which shows it restarted.
            game.Tick(burn.Duration / 1000f - 0.1f);
            Assert.Single(bufeno.BuffHandler.Buffs);
            game.Tick(0.2f);
            Assert.Empty(bufeno.BuffHandler.Buffs);

            var atk = fox.GetAttackDamage();
            Buff(fox, fox, "PowerUp_Attack");
            var bonus = fox.GetAttackDamage() - atk;
            Buff(fox, fox, "PowerUp_Attack");
            Buff(fox, fox, "PowerUp_Attack"); // unlimited stacks, endless
            game.Tick(3f);
            Assert.Equal(3, Assert.Single(fox.BuffHandler.Buffs).StackCount);
            // Each stack adds the same bonus, so three stacks give atk + 3 * bonus.
            Assert.Equal(atk + 3 * bonus, fox.GetAttackDamage(), 2);
            Assert.True(bonus > 0);
        }

        [Fact]
        public void StunStopsActingUntilItEndsKnockbackPushesAShieldAbsorbs()
        {
            var game = Arena("Fox", "Bufeno");
            var fox = Put(game, 1, -2);
            var bufeno = Put(game, 2, -1, 2);
            var gun = (RangeAttackSpell)fox.GetNormalAttackSpell();
            Buff(bufeno, fox, "Bufeno_Stun");
            fox.SetMoving(Vector3.right);
            fox.Attack(Vector3.right, false);
            game.Tick(0.5f);
            // Stunned Fox stays at x = -2 despite SetMoving, and the attack fires no bullet.
            Assert.Equal(-2, fox.Transform.Position.x, 2);
            Assert.Equal(3, gun.CurrentBulletCount);
            // Skill index 1 cannot be cast while stunned.
            Assert.False(fox.CanCastSpell(fox.GetSpellByIndex(1)));
            Assert.True(game.TickUntil(() => !fox.BuffHandler.Buffs.Any(), 1f));
            fox.SetMoving(Vector3.right);
            fox.Attack(Vector3.right, false);
            game.Tick(0.2f);
            Assert.True(fox.Transform.Position.x > -2);
            // Once the stun is gone, the same moving and attack calls work again, and one bullet
            // is spent.
            Assert.Equal(2, gun.CurrentBulletCount);

            // The push direction travels as the buff's data, here +x.
            Buff(fox, bufeno, "Fox_Knockback", Vector3.right);
            game.Tick(0.1f);
            Assert.False(bufeno.CanMove());
            game.Tick(0.4f);
            // Bufeno began at x = -1 and ends past 0, so the push moved him more than 1 unit, and
            // he can move again afterwards.
            Assert.True(bufeno.Transform.Position.x > 0);
            Assert.True(bufeno.CanMove());

            Buff(bufeno, bufeno, "Bufeno_Shield");
            var shield = bufeno.Attributes.CurrentVirtualHP;
            // Posting TakeDamageData applies its amount directly with no DEF reduction. With a 300
            // shield, a 150 hit is absorbed completely.
            Post(CoreGameplayEventID.EntityTakeDamage, new TakeDamageData(fox, bufeno, shield / 2));
            Assert.Equal(0, Lost(bufeno));
            Post(CoreGameplayEventID.EntityTakeDamage, new TakeDamageData(fox, bufeno, shield));
            // A full-shield hit then meets only the remaining half, so half of it reaches HP,
            // which is 150 in that example.
            Assert.Equal(shield / 2, Lost(bufeno), 2);
            game.Tick(0.1f);
            Assert.Empty(bufeno.BuffHandler.Buffs); // broken
        }
    }
}
