/*
 * The tests start a match with Match and place each hero with Place. Each one casts a single skill
 * by index 0 to 2, ticks the game, and checks the effect through HP with Hurt, buffs with HasBuff,
 * positions, stats or spell state. Most tests end with CooldownRefuses, which checks that a second
 * cast is refused while the skill cools down. The last test follows one spell's state sequence and
 * a stun that interrupts a cast.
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
    // Fox, Bufeno and Buck skills cast through ArenaCharacter.CastSpell on heroes of a match; humans who never join stand still.
    public class FoxBufenoBuckSkillTests
    {
        private static readonly Vector3 Right = new Vector3(1, 0, 0);

        private static TestGame Match(params string[] heroes)
        {
            // Teams start at t1, so Match("Fox", "Bufeno") starts "Fox:t1" and "Bufeno:t2".
            var game = TestGame.Start(heroes.Select((hero, i) => $"{hero}:t{i + 1}").ToArray());
            Assert.True(game.TickUntilState(GameState.Playing));
            return game;
        }

        private static ArenaHero Place(TestGame game, int userId, float x, float z = 2f)
        {
            var hero = game.Hero(userId);
            hero.SetPosition(new Vector3(x, 0, z));
            // Every placed hero faces +x, the direction most casts below aim at, and stands at z =
            // 2 unless told otherwise.
            hero.SetRotation(Quaternion.LookRotation(Right));
            // A flat -1 on evade rate, so that skill hits are expected to land.
            hero.AddStatModifiers(new[] { new CharacterStatModifier(CharacterStatType.EvadeRate, 0, -1, 0) });
            return hero;
        }

        /// <summary>
        /// Any HP below max counts as hurt, so a single tick of damage is enough.
        /// </summary>
        private static bool Hurt(ArenaHero hero) => hero.Attributes.CurrentHP < hero.GetMaxHp();
        private static bool HasBuff(ArenaHero hero, string id) => hero.BuffHandler.GetEffectingBuffWithID(id).Any();

        // The cooldown runs after the skill and a cast during it is refused.
        private static void CooldownRefuses(TestGame game, ArenaHero hero, int index)
        {
            var spell = hero.GetSpellByIndex(index);
            // Waits up to 3 seconds for the spell to finish and reach Cooldown.
            Assert.True(game.TickUntil(() => spell.CurrentState == (int)BaseSpellState.Cooldown, 3f));
            hero.CastSpell(index, Right, false);
            game.Tick(0.1f);
            Assert.Equal((int)BaseSpellState.Cooldown, spell.CurrentState);
            // No spell is casting, which shows that the refused cast never started.
            Assert.Null(hero.CastingSpell);
        }

        [Fact]
        public void Fox1DashLeavesBurningTrails()
        {
            var game = Match("Fox", "Bufeno");
            var fox = Place(game, 1, -3f);
            var enemy = Place(game, 2, 0f);
            fox.CastSpell(0, Right, false);
            game.Tick(1f);
            // The dash carries Fox from x = -3 to about 2, a distance of 5, through the enemy
            // standing at 0.
            Assert.Equal(2f, fox.Transform.Position.x, 1);
            Assert.True(HasBuff(enemy, "Fox_Burn"));
            Assert.True(Hurt(enemy));
            CooldownRefuses(game, fox, 0);
        }

        [Fact]
        public void Fox2SelfBuffTimerAndBlast()
        {
            var game = Match("Fox", "Bufeno");
            var fox = Place(game, 1, 0f);
            var enemy = Place(game, 2, 1.5f);
            // The handler registered on the next line stores the last remaining time it reports.
            var remain = 0f;
            ((FireFoxSkill2)fox.GetSpellByIndex(1)).onSelfBuffDurationUpdate += (r, total) => remain = r;
            fox.CastSpell(1, Vector3.zero, false);
            game.Tick(0.5f);
            Assert.Equal(4f, remain, 1);
            // The self-buff raises ATK to exactly 150 while it lasts.
            Assert.Equal(150f, fox.Stats.GetStatTotal(CharacterStatType.ATK));
            Assert.True(Hurt(enemy));
            // The blast pushes the enemy from 1.5 to past 3.
            Assert.True(enemy.Transform.Position.x > 3f);
            CooldownRefuses(game, fox, 1);
        }

        [Fact]
        public void Fox3BombArcsToAutoTarget()
        {
            var game = Match("Fox", "Bufeno");
            var fox = Place(game, 1, -2f);
            var enemy = Place(game, 2, 2f);
            // A zero direction with true as the last argument lets the bomb pick its own target.
            fox.CastSpell(2, Vector3.zero, true);
            game.Tick(0.35f);
            var bomb = Object.FindObjectOfType<ParabolaProjectile>();
            // At 0.35 seconds the bomb is still in the air above y = 1 and has not hit, and the
            // damage comes within the next second.
            Assert.True(bomb.Transform.Position.y > 1f);
            Assert.False(Hurt(enemy));
            Assert.True(game.TickUntil(() => Hurt(enemy), 1f));
            CooldownRefuses(game, fox, 2);
        }

        [Fact]
        public void Bufeno1BoxHitStuns()
        {
            var game = Match("Bufeno", "Fox", "Buck");
            var bufeno = Place(game, 1, 0f);
            var front = Place(game, 2, 1.5f);
            var behind = Place(game, 3, -1.5f);
            bufeno.CastSpell(0, Right, false);
            game.Tick(0.3f);
            // Bufeno faces +x, so the hero at +1.5 is hit and stunned while the one at -1.5 is
            // untouched.
            Assert.True(Hurt(front));
            Assert.True(front.Statuses.GetStatusValue(CharacterStatusType.Stun));
            Assert.False(Hurt(behind));
            CooldownRefuses(game, bufeno, 0);
        }

        [Fact]
        public void Bufeno2ShieldAndKnockback()
        {
            var game = Match("Bufeno", "Fox");
            var bufeno = Place(game, 1, 0f);
            var enemy = Place(game, 2, 1.5f);
            bufeno.CastSpell(1, Vector3.zero, false);
            game.Tick(0.6f);
            // The shield sets virtual HP to exactly 300, and the enemy at 1.5 ends past 3.
            Assert.Equal(300f, bufeno.Attributes.CurrentVirtualHP);
            Assert.True(enemy.Transform.Position.x > 3f);
            CooldownRefuses(game, bufeno, 1);
        }

        [Fact]
        public void Bufeno3ChargeStopsAtHardProp()
        {
            // the map's hard prop stands at (3, 0, 7)
            var game = Match("Bufeno", "Fox");
            // Bufeno at (3, 0, 3) charges toward +z through the enemy at z = 4.5.
            var bufeno = Place(game, 1, 3f, 3f);
            bufeno.SetRotation(Quaternion.LookRotation(Vector3.forward));
            var enemy = Place(game, 2, 3f, 4.5f);
            var spell = bufeno.GetSpellByIndex(2);
            bufeno.CastSpell(2, Vector3.zero, false);
            Assert.True(game.TickUntil(() => spell.CurrentState == (int)BaseSpellState.Cooldown, 1.5f));
            Assert.True(Hurt(enemy));
            Assert.True(HasBuff(bufeno, "Bufeno_Knockback"));
            var stop = bufeno.Transform.Position.z;
            // The charge stops between z = 5 and 6.5, short of the prop at 7, and leaves Bufeno
            // with a knockback buff.
            Assert.InRange(stop, 5f, 6.5f);
            game.Tick(0.3f);
            // The knockback carries Bufeno back more than 1 unit along -z within 0.3 seconds.
            Assert.True(bufeno.Transform.Position.z < stop - 1f);
            CooldownRefuses(game, bufeno, 2);
        }

        [Fact]
        public void Buck1SelfBuffTimer()
        {
            var game = Match("Buck", "Fox");
            var buck = Place(game, 1, 0f);
            var remain = 0f;
            ((BuckSkill1)buck.GetSpellByIndex(0)).onSelfBuffDurationUpdate += (r, total) => remain = r;
            buck.CastSpell(0, Vector3.zero, false);
            game.Tick(0.2f);
            Assert.Equal(4f, remain, 1);
            // The self-buff raises ATK to exactly 160.
            Assert.Equal(160f, buck.Stats.GetStatTotal(CharacterStatType.ATK));
            CooldownRefuses(game, buck, 0);
        }

        [Fact]
        public void Buck2LeapDamagesWhereItLands()
        {
            var game = Match("Buck", "Fox");
            var buck = Place(game, 1, -2f);
            var enemy = Place(game, 2, 2.5f);
            buck.CastSpell(1, Right, false);
            game.Tick(0.4f);
            // At 0.4 seconds Buck is mid-leap: his graphic is raised above 0.2 and the enemy is
            // not yet hurt.
            Assert.True(buck.GraphicHolder.localPosition.y > 0.2f);
            Assert.False(Hurt(enemy));
            game.Tick(0.5f);
            // Buck lands at x = 3, 5 units from his start, and only then damages and slows the
            // enemy at 2.5.
            Assert.Equal(3f, buck.Transform.Position.x, 1);
            Assert.True(Hurt(enemy));
            Assert.True(HasBuff(enemy, "Buck_Slow"));
            CooldownRefuses(game, buck, 1);
        }

        [Fact]
        public void Buck2StunBeforeTheCastFrameCancelsTheLeap()
        {
            var game = Match("Buck", "Fox");
            var buck = Place(game, 1, -2f);
            var fox = Place(game, 2, 2.5f);
            buck.CastSpell(1, Right, false);
            game.Tick(0.05f);
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeBuff, new TakeBuffData(fox, buck, "Bufeno_Stun"));
            game.Tick(1f);
            // A stun 0.05 seconds into the cast leaves Buck at his start of -2 and does no damage.
            Assert.Equal(-2f, buck.Transform.Position.x, 1);
            Assert.False(Hurt(fox));
        }

        [Fact]
        public void Buck3KnivesHitFirstUnit()
        {
            var game = Match("Buck", "Fox", "Bufeno");
            var buck = Place(game, 1, -3f);
            var first = Place(game, 2, 0f);
            var second = Place(game, 3, 2.5f);
            buck.CastSpell(2, Right, false);
            game.Tick(0.2f);
            var knives = Object.FindObjectsOfType<BaseWeaponBullet>();
            // One cast fires three knives.
            Assert.Equal(3, knives.Length);
            Assert.Equal(0f, knives.Sum(knife => knife.Transform.FaceDirection.z), 3); // -15, 0 and 15 degrees about the aim
            // The knife model is laid flat by a 90 degree turn about x.
            Assert.True(knives[0].Model.transform.localRotation == Quaternion.Euler(90, 0, 0));
            game.Tick(0.8f);
            Assert.True(Hurt(first));
            // The first hero, at 0, takes the hit, and the knives do not reach the second one at
            // 2.5 behind it.
            Assert.False(Hurt(second));
            CooldownRefuses(game, buck, 2);
        }

        [Fact]
        public void StateMachineCycleCooldownAndStunInterrupt()
        {
            var game = Match("Bufeno", "Fox");
            var bufeno = Place(game, 1, 0f);
            var fox = Place(game, 2, 1.5f);
            var spell = bufeno.GetSpellByIndex(0);
            var states = new List<int>();
            spell.onChangeState += states.Add;
            // A flat 0.5 on the skill cooldown rate, which the test expects to leave a cooldown of
            // 6000.
            bufeno.AddStatModifiers(new[] { new CharacterStatModifier(CharacterStatType.HeroSkillCdRate, 0, 0.5f, 0) });
            bufeno.CastSpell(0, Right, false);
            Assert.Same(spell, bufeno.CastingSpell);
            Assert.True(game.TickUntil(() => spell.CurrentState == (int)BaseSpellState.Cooldown, 1f));
            Assert.Equal(6000, spell.CurrentCoolDown);
            Assert.True(game.TickUntil(() => spell.CurrentState == (int)BaseSpellState.Idle, 6.1f));
            // These are the state values that onChangeState reported, in order, over one full
            // cast.
            Assert.Equal(new[] { 202, 203, 204, 201 }, states);

            // a stun before the trigger frame interrupts the cast: no bomb, and a stunned hero cannot cast
            var bomb = fox.GetSpellByIndex(2);
            var interrupted = false;
            bomb.onSpellInterrupted += () => interrupted = true;
            // Fox at 1.5 aims the bomb toward -x, at Bufeno standing at 0.
            fox.CastSpell(2, -Right, false);
            game.Tick(0.05f);
            // The stun lands 0.05 seconds into the cast, before the bomb is thrown.
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeBuff, new TakeBuffData(bufeno, fox, "Bufeno_Stun"));
            game.Tick(0.5f);
            Assert.True(interrupted);
            Assert.Null(Object.FindObjectOfType<ParabolaProjectile>());
            Assert.False(Hurt(bufeno));
            fox.CastSpell(1, Vector3.zero, false);
            // Fox is still stunned, so skill index 1 stays Idle instead of starting.
            Assert.Equal((int)BaseSpellState.Idle, fox.GetSpellByIndex(1).CurrentState);
        }
    }
}
