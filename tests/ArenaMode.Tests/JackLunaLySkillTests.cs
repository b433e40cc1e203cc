/*
 * Checks the three skills of Jack, Luna and Ly inside a running match, with Setup lining the
 * targets up along the caster's facing. Each test casts with CastSpell, advances time with Tick or
 * TickUntil, and reads HP, stat totals, spell states and buffs through the small helpers. Objects
 * the skills spawn are found with FindObjectsOfType. Distances are measured from the fixed caster
 * point P, and the random seed is reset after setup so outcomes repeat between runs.
 */
using System.Linq;
using ArenaMode.CoreGameplay;
using ArenaMode.Host;
using ArenaMode.SolePvpGameplay;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static ArenaMode.CharacterStatType;

namespace ArenaMode.Tests
{
    // Jack, Luna and Ly skills cast by CastSpell in a match; the caster faces +x at P, enemies (humans who never join) stand on that line.
    public class JackLunaLySkillTests
    {
        /// <summary>
        /// The caster's point; targets sit at P plus an x offset, so each offset is that target's
        /// distance from the caster.
        /// </summary>
        private static readonly Vector3 P = new Vector3(-4, 0, -10);
        /// <summary>
        /// Spell states are compared as ints, the type CurrentState returns.
        /// </summary>
        private const int Cooldown = (int)BaseSpellState.Cooldown;

        /// <summary>
        /// Builds the player list as the caster with token t, one Fox per distance with tokens t0,
        /// t1 and so on, and a final Bufeno with tx. That Bufeno is moved to (0,0,10) and left out
        /// of the returned array, which holds the caster and the Foxes in order. Example: Setup(out
        /// g, "Jack", 3f, 4.5f) puts Jack at P, the Foxes at P + 3x and P + 4.5x, and makes Bufeno
        /// player 4.
        /// </summary>
        private static ArenaHero[] Setup(out TestGame game, string hero, params float[] distances)
        {
            var g = game = TestGame.Start(distances.Select((d, i) => $"Fox:t{i}").Prepend(hero + ":t").Append("Bufeno:tx").ToArray());
            Assert.True(g.TickUntilState(GameState.Playing));
            g.Hero(distances.Length + 2).SetPosition(new Vector3(0, 0, 10));
            var heroes = distances.Prepend(0f).Select((d, i) => g.Hero(i + 1)).ToArray();
            // Turning the caster to +x makes it face the line of targets.
            heroes[0].SetRotation(Quaternion.LookRotation(Vector3.right));
            for (var i = 0; i < heroes.Length; i++)
            {
                heroes[i].SetPosition(P + Vector3.right * distances.Prepend(0f).ElementAt(i));
            }
            // One short tick lets the new positions and rotation take effect before any cast.
            g.Tick(0.1f);
            // Reseeding after setup makes any random rolls during the skills repeat on every run.
            Random.InitState(6);
            return heroes;
        }

        private static float Hp(ArenaHero hero) => hero.Attributes.CurrentHP;
        private static float Stat(ArenaHero hero, CharacterStatType type) => hero.Stats.GetStatTotal(type);
        private static int State(ArenaHero hero, int index) => hero.GetSpellByIndex(index).CurrentState;
        /// <summary>
        /// True while at least one active buff with that id is on the hero.
        /// </summary>
        private static bool Has(ArenaHero hero, string buffId) => hero.BuffHandler.GetEffectingBuffWithID(buffId).Any();
        /// <summary>
        /// Posts a gameplay event directly, as a spell would, so reactions can be tested without a
        /// real hit.
        /// </summary>
        private static void Post(CoreGameplayEventID id, object data) => ArenaNetworkEventManager.coreGameplay.PostEvent(id, data);
        private static float Dist(IArenaEntity e, Vector3 point) => (e.Transform.Position - point).magnitude;

        [Fact]
        public void Jack1_HeadOrbitsRecastCyclesOrbitLocksOthers()
        {
            var h = Setup(out var game, "Jack", 2f);
            game.Join("t");
            var jack = (JackHero)h[0];
            var skill2 = (BaseJackSkill)jack.GetSpellByIndex(1);
            var lockEvents = 0;
            // Counts lock changes on skill 2; skill 1 locks it while the head is out and unlocks
            // it at the end, so two events are expected.
            skill2.onLockStatusChanged += locked => lockEvents++;
            var hp = Hp(h[1]);
            jack.CastSpell(0, Vector3.zero, false);
            // After 0.6 s the head has left Jack's model and orbits at radius 2 around P, and
            // skill 2 is locked, so casting it must leave it Idle.
            game.Tick(0.6f);
            var head = Object.FindObjectsOfType<JackSkill2Head>().Single();
            Assert.False(jack.GetModelPart("Head").activeSelf);
            Assert.Equal(2f, Dist(head, P), 1);
            Assert.True(skill2.IsLocked);
            jack.CastSpell(1, Vector3.right, false);
            Assert.Equal((int)BaseSpellState.Idle, State(jack, 1));

            // The first recast moves the orbit out to radius 3, and by then the Fox has lost HP;
            // the HostScreen recast brings the orbit back to 2.
            jack.CastSpell(0, Vector3.zero, false);
            game.Tick(0.4f);
            Assert.Equal(3f, Dist(head, P), 1);
            Assert.True(Hp(h[1]) < hp);
            new HostScreen().Execute("skill 1 0 0"); // a tap on the skill 1 button recasts too
            game.Tick(0.4f);
            Assert.Equal(2f, Dist(head, P), 1);

            // Once skill 1 reaches Cooldown the head is back on Jack and skill 2 is unlocked,
            // giving the lock and unlock counted as two events.
            Assert.True(game.TickUntil(() => State(jack, 0) == Cooldown, 5f));
            Assert.True(jack.GetModelPart("Head").activeSelf);
            Assert.False(skill2.IsLocked);
            Assert.Equal(2, lockEvents);
        }

        [Fact]
        public void Jack2_HeadAttachesToFirstUnitHitBuffsThenReturns()
        {
            // Two Foxes stand on the cast line at 3 and 4.5; only the nearer one, the first hit,
            // should get the stun.
            var h = Setup(out var game, "Jack", 3f, 4.5f);
            var jack = (JackHero)h[0];
            jack.CastSpell(1, Vector3.right, false);
            Assert.True(game.TickUntil(() => Has(h[1], "Jack_HeadStun"), 1f));
            var head = Object.FindObjectsOfType<JackSkill2Head>().Single();
            Assert.True(h[1].Statuses.GetStatusValue(CharacterStatusType.Stun));
            // Moving the stunned Fox one unit back checks that the head follows the unit it is
            // attached to instead of staying where it hit.
            h[1].SetPosition(h[1].Transform.Position + Vector3.back);
            game.Tick(1f);
            Assert.True(Dist(head, h[1].Transform.Position) < 1.5f);
            Assert.False(Has(h[2], "Jack_HeadStun"));
            // Within 1.5 s more the skill cools down, the stun buff is gone, the head is back on
            // Jack and skill 1 is unlocked.
            Assert.True(game.TickUntil(() => State(jack, 1) == Cooldown, 1.5f));
            Assert.False(Has(h[1], "Jack_HeadStun"));
            Assert.True(jack.GetModelPart("Head").activeSelf);
            Assert.False(((BaseJackSkill)jack.GetSpellByIndex(0)).IsLocked);
        }

        [Fact]
        public void Jack3_FireballsRainOnTargetsInRange()
        {
            // The Fox at 3 is in range and the one at 9 is not, so the far one must keep full HP
            // through the whole rain.
            var h = Setup(out var game, "Jack", 3f, 9f);
            var near = Hp(h[1]);
            var far = Hp(h[2]);
            h[0].CastSpell(2, Vector3.zero, false);
            // Two seconds in, the skill is still channelling and the near Fox is already hurt; by
            // cooldown plus 1.5 s its total loss exceeds 150.
            game.Tick(2f);
            Assert.Equal((int)BaseSpellState.Channeling, State(h[0], 2));
            Assert.True(Hp(h[1]) < near);
            Assert.True(game.TickUntil(() => State(h[0], 2) == Cooldown, 3f));
            game.Tick(1.5f);
            Assert.True(Hp(h[1]) < near - 150);
            Assert.Equal(far, Hp(h[2]));
        }

        [Fact]
        public void Luna1_CarrotArcsAndLeavesASlowingTimeField()
        {
            var h = Setup(out var game, "Luna", 4f);
            var speed = Stat(h[1], MoveSpeed);
            // Cast vectors here act as a fraction of a 6-unit reach: 4/6 aims at the Fox 4 away,
            // and in the bomb test 0.5 lands the bomb 3 away.
            h[0].CastSpell(0, Vector3.right * (4f / 6f), false);
            game.Tick(0.25f);
            // A quarter second in, the single projectile is above height 1, which shows it is
            // arcing.
            Assert.True(Object.FindObjectsOfType<ParabolaProjectile>().Single().Transform.Position.y > 1f);
            Assert.True(game.TickUntil(() => Has(h[1], "Luna_TimeSlow"), 1f));
            // The field halves the Fox's move speed, is still on 1.5 s later, and restores the
            // speed exactly when it expires.
            Assert.Equal(speed / 2, Stat(h[1], MoveSpeed), 2);
            game.Tick(1.5f);
            Assert.True(Has(h[1], "Luna_TimeSlow"));
            Assert.True(game.TickUntil(() => !Has(h[1], "Luna_TimeSlow"), 3f));
            Assert.Equal(speed, Stat(h[1], MoveSpeed), 2);
            Assert.Equal(Cooldown, State(h[0], 0));
        }

        [Fact]
        public void Luna2_TiktikBombWaitsHomesOnNearestAndExplodes()
        {
            var h = Setup(out var game, "Luna", 5f, 7.5f);
            var hpNear = Hp(h[1]);
            var hpFar = Hp(h[2]);
            // Half the reach puts the bomb 3 from P, short of both Foxes at 5 and 7.5.
            h[0].CastSpell(1, Vector3.right * 0.5f, false);
            game.Tick(0.9f);
            var bomb = Object.FindObjectsOfType<LunaTikTikBomb>().Single();
            var landed = bomb.Transform.Position;
            Assert.Equal(3f, Dist(bomb, P), 1);
            // The bomb holds still for a short time after landing before it homes.
            game.Tick(0.15f);
            Assert.Equal(landed, bomb.Transform.Position);
            // The bomb is destroyed when it explodes; Unity's == null is true for a destroyed
            // object, so this waits up to 2 s for that.
            Assert.True(game.TickUntil(() => bomb == null, 2f));
            Assert.True(Hp(h[1]) < hpNear);
            Assert.True(Has(h[1], "Luna_BombStun"));
            // Only the nearer Fox, at 5, is hit and stunned; the one at 7.5 keeps its HP.
            Assert.Equal(hpFar, Hp(h[2]));
        }

        [Fact]
        public void Luna3_BlinkIsUntouchable()
        {
            var h = Setup(out var game, "Luna", 6f);
            var luna = h[0];
            luna.CastSpell(2, Vector3.right, false);
            game.Tick(0.1f);
            // Mid-blink, Luna can be neither knocked back nor targeted.
            Assert.False(luna.Statuses.GetStatusValue(CharacterStatusType.CanBeKnockBack));
            Assert.False(luna.CanBeTargeted());
            var hp = Hp(luna);
            // Damage and a stun buff are posted straight at her, skipping targeting; neither may
            // take effect while the blink lasts.
            Post(CoreGameplayEventID.EntityTakeDamage, new TakeDamageData(h[1], luna, 100));
            Post(CoreGameplayEventID.EntityTakeBuff, new TakeBuffData(h[1], luna, "Luna_BombStun"));
            game.Tick(0.1f);
            Assert.Equal(hp, Hp(luna));
            Assert.False(luna.Statuses.GetStatusValue(CharacterStatusType.Stun));
            Assert.True(game.TickUntil(() => State(luna, 2) == Cooldown, 1f));
            // The blink ends exactly 4 units along +x from P, with damage and targeting restored.
            Assert.Equal(P + Vector3.right * 4f, luna.Transform.Position);
            Assert.True(luna.CanTakeDamage() && luna.CanBeTargeted());
        }

        [Fact]
        public void Ly1_SwordHitsOnceAndReturns()
        {
            var h = Setup(out var game, "Ly", 3f);
            var hp = Hp(h[1]);
            h[0].CastSpell(0, Vector3.right, false);
            game.Tick(0.4f);
            var sword = Object.FindObjectsOfType<LySwordProjectile>().Single();
            // After 0.4 s the sword is more than 1 unit from P, so it is in flight.
            Assert.True(Dist(sword, P) > 1f);
            Assert.True(game.TickUntil(() => State(h[0], 0) == Cooldown, 2f));
            // The hit is measured once the skill cools down; HP must not drop further over the
            // next 0.5 s, so the returning sword does not hit a second time.
            var hit = hp - Hp(h[1]);
            Assert.True(hit > 0);
            game.Tick(0.5f);
            Assert.True(Hp(h[1]) >= hp - hit);
        }

        [Fact]
        public void Ly2_ShieldOverTheChannel()
        {
            // With no distances, Setup returns only Ly.
            var ly = Setup(out var game, "Ly")[0];
            float remain = 0;
            ((LySkill2)ly.GetSpellByIndex(1)).onSelfBuffDurationUpdate += (r, t) => remain = r;
            ly.CastSpell(1, Vector3.zero, false);
            game.Tick(0.3f);
            Assert.Equal(4f, remain);
            // The shield equals 30% of max HP, for example 300 for a max HP of 1000.
            Assert.Equal(ly.GetMaxHp() * 0.3f, ly.Attributes.CurrentVirtualHP, 1);
            game.Tick(2f);
            Assert.Contains(Object.FindObjectsOfType<DefaultVfxHandler>(), v => v.VfxData.ID == "Ly_Shield");
            // When the channel ends in cooldown, the shield is fully gone.
            Assert.True(game.TickUntil(() => State(ly, 1) == Cooldown, 4f));
            Assert.Equal(0f, ly.Attributes.CurrentVirtualHP);
        }

        [Fact]
        public void Ly3_BonusAndKillExtension()
        {
            var h = Setup(out var game, "Ly", 2f);
            var ly = (LyHero)h[0];
            var speed = Stat(ly, MoveSpeed);
            var attackSpeed = Stat(ly, AttackSpeed);
            ly.CastSpell(2, Vector3.zero, false);
            game.Tick(0.3f);
            Assert.True(ly.IsAffectingSkill3);
            // The skill multiplies move speed by 1.5 and adds 1 to attack speed.
            Assert.Equal(speed * 1.5f, Stat(ly, MoveSpeed), 2);
            Assert.Equal(attackSpeed + 1, Stat(ly, AttackSpeed), 2);
            var crate = game.Entities.GetEntities().OfType<LevelCrateProp>().First();
            // Lethal damage to a crate and then to the Fox, both credited to Ly; after the Fox's
            // death the skill is still running 5.3 s after the cast and ends within the next 1.2
            // s.
            Post(CoreGameplayEventID.EntityTakeDamage, new TakeDamageData(ly, crate, 100000));
            Post(CoreGameplayEventID.EntityTakeDamage, new TakeDamageData(ly, h[1], 100000));
            game.Tick(0.1f);
            Assert.True(h[1].IsDead());
            game.Tick(4.9f);
            Assert.True(ly.IsAffectingSkill3);
            Assert.True(game.TickUntil(() => !ly.IsAffectingSkill3, 1.2f));
            Assert.Equal(speed, Stat(ly, MoveSpeed), 2);
            Assert.Equal(Cooldown, State(ly, 2));
        }
    }
}
