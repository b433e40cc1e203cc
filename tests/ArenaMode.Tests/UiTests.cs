/*
 * Plays short matches through TestGame and checks that the UI follows the game: spell controls,
 * head bars, indicators, the start, action and end windows, the kill feed, the damage flash, the
 * camera, floating texts and effect handlers. In each test only token t1 joins, so the other
 * heroes exist without their clients. Hit posts damage straight to the core gameplay event
 * manager, Press replays pointer input on a control, and HostScreen.Execute sends typed commands.
 * UI parts are found by hierarchy path, so renaming a child object breaks these lookups.
 */
using System.Linq;
using ArenaMode.CoreGameplay;
using ArenaMode.Host;
using ArenaMode.SolePvpGameplay;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace ArenaMode.Tests
{
    public class UiTests
    {
        /// <summary>
        /// Waits up to the default 40 seconds for Playing, then runs about two more frames so the
        /// UI catches up before a test inspects it.
        /// </summary>
        private static TestGame Play(params string[] players)
        {
            var game = TestGame.Start(players);
            game.Join("t1");
            Assert.True(game.TickUntilState(GameState.Playing));
            game.Tick(0.1f);
            return game;
        }

        /// <summary>
        /// Single throws unless exactly one spell control is bound to the spell.
        /// </summary>
        private static SpellUIButton Control(IArenaSpell spell) => Object.FindObjectsOfType<SpellUIButton>().Single(c => c.Spell == spell);
        /// <summary>
        /// The path is relative to the component's transform, so a missing child makes Find return
        /// null and this call throw.
        /// </summary>
        private static GameObject Part(Component c, string path) => c.transform.Find(path).gameObject;
        private static string Text(Component c, string path) => Part(c, path).GetComponent<TMP_Text>().text;
        private static CharacterHeadUI Head(ArenaHero hero) => hero.GetComponentInChildren<CharacterHeadUI>();
        private static Image Filler(ArenaHero hero) => Part(Head(hero).hpBar, "Filler").GetComponent<Image>();
        private static Transform Windows => Object.FindObjectOfType<PvpGameplayUIManager>().transform.Find("Windows");
        /// <summary>
        /// Damage goes straight in as an event, so hp, bars and texts change without any spell or
        /// attack being cast.
        /// </summary>
        private static void Hit(IArenaEntity from, IArenaEntity target, float damage, bool crit = false, bool missed = false)
            => ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeDamage, new TakeDamageData(from, target, damage, crit, missed));

        /// <summary>
        /// The pointer sits at the control's position plus (x, y), which is 1000 to the right by
        /// default, so drags point along +x unless told otherwise.
        /// </summary>
        private static void Press<T>(Component control, ExecuteEvents.EventFunction<T> handler, float x = 1000, float y = 0) where T : IEventSystemHandler
            => ExecuteEvents.Execute(control.gameObject, new PointerEventData(null) { position = (Vector2)control.transform.position + new Vector2(x, y) }, handler);

        [Fact]
        public void TypedCommandsMoveAttackAndCastThroughTheControls()
        {
            var game = Play("Bufeno:t1", "Fox:t2");
            var (hero, enemy, screen) = (game.Hero(1), game.Hero(2), new HostScreen());
            var start = hero.Transform.Position;

            // Moving along +x for one second should cover about 3 units, within 0.2.
            screen.Execute("move 1 0");
            game.Tick(1f);
            Assert.InRange((hero.Transform.Position - start - new Vector3(3, 0, 0)).magnitude, 0f, 0.2f);
            // One frame lets the stop take effect before the resting position is taken; after
            // that, half a second must not move the hero.
            screen.Execute("stop");
            game.Tick(0.1f);
            start = hero.Transform.Position;
            game.Tick(0.5f);
            Assert.Equal(start, hero.Transform.Position);

            // a zero direction aims at the nearest enemy
            enemy.Transform.SetPosition(hero.Transform.Position + new Vector3(0, 0, 1.5f));
            // Seeding Unity's random sequence makes any random roll in the attack repeat from run
            // to run.
            Random.InitState(1);
            var hp = enemy.GetCurrentHp();
            screen.Execute("attack 0 0");
            game.Tick(1f);
            Assert.True(hero.Transform.FaceDirection.z > 0.9f && enemy.GetCurrentHp() < hp);

            // a joystick skill takes the dragged direction, a button skill casts on release inside it and shows its buff timer
            screen.Execute("skill 1 1 0");
            game.Tick(0.1f);
            Assert.True(hero.Transform.FaceDirection.x > 0.9f);
            game.Tick(1f);
            screen.Execute("skill 2 0 0");
            game.Tick(1f);
            foreach (var spell in new[] { hero.GetSpellByIndex(0), hero.GetSpellByIndex(1) })
            {
                Assert.Equal((int)BaseSpellState.Cooldown, spell.CurrentState);
                var control = Control(spell);
                // The shown number may trail the remaining cooldown divided by 1000 by up to one.
                Assert.InRange(int.Parse(Text(control, "Cooldown/Text")), spell.CurrentCoolDown / 1000 - 1, spell.CurrentCoolDown / 1000);
                // The cover's fill must match the remaining cooldown over the total cooldown,
                // within 0.05.
                Assert.InRange(Part(control, "Cooldown").GetComponent<Image>().fillAmount - spell.CurrentCoolDown / (float)spell.GetCooldown(), -0.05f, 0.05f);
            }
            // About a second after skill 2 was cast, its buff fill must sit between 0.4 and 0.9.
            Assert.InRange(Part(Control(hero.GetSpellByIndex(1)), "BuffFill").GetComponent<Image>().fillAmount, 0.4f, 0.9f);
        }

        [Fact]
        public void HeadBarsIndicatorsAndJackLockFollowTheGame()
        {
            var game = Play("Jack:t1", "Bufeno:t2");
            var (hero, enemy) = (game.Hero(1), game.Hero(2));
            Assert.Equal(new Color(0.2f, 0.8f, 0.3f, 1f), Filler(hero).color);
            Assert.Equal(new Color(0.9f, 0.2f, 0.2f, 1f), Filler(enemy).color);
            Assert.Equal("User: 2 hero", Head(enemy).textUserName.text);
            Hit(hero, enemy, 350);
            game.Tick(0.1f);
            // The bar fill is compared with hp over 1400 to three decimals, and the text must show
            // hp rounded up.
            Assert.Equal(enemy.GetCurrentHp() / 1400f, Filler(enemy).fillAmount, 3);
            Assert.Equal(Mathf.CeilToInt(enemy.GetCurrentHp()).ToString(), Head(enemy).textHp.text);

            // dragging a joystick shows the skill's indicator on the hero, turned to the drag
            var skill2 = Control(hero.GetSpellByIndex(1));
            // Pointer down, then a drag at the default offset, aims the joystick along +x.
            Press(skill2, ExecuteEvents.pointerDownHandler);
            Press(skill2, ExecuteEvents.dragHandler);
            game.Tick(0.1f);
            var indicator = (SpellIndicator)hero.GetSpellByIndex(1).GetIndicator();
            Assert.True(indicator.gameObject.activeSelf && indicator.transform.Find("Holder").forward.x > 0.99f);
            // A drag straight up on screen turns the indicator toward world +z.
            Press(skill2, ExecuteEvents.dragHandler, 0, 1000);
            Assert.True(indicator.transform.Find("Holder").forward.z > 0.99f);
            Assert.Equal(hero.Transform.Position, indicator.transform.position);

            // release: Jack's skill 2 runs, skill 1 is locked and shows its lock cover
            Press(skill2, ExecuteEvents.pointerUpHandler);
            game.Tick(0.3f);
            Assert.False(indicator.gameObject.activeSelf);
            Assert.True(Part(skill2, "Casting").activeSelf && Part(Control(hero.GetSpellByIndex(0)), "Lock").activeSelf);
        }

        [Fact]
        public void WindowsKillFeedDamageFlashAndCamera()
        {
            // With three players, after one kill two remain, so user 1's defeat later places it
            // second.
            var game = TestGame.StartWithRewards("[30, 15]", "Fox:t1", "Bufeno:t2", "Buck:t3");
            game.Join("t1");
            Assert.True(game.TickUntilState(GameState.BeginPlay));
            game.Tick(1f);
            var start = Windows.Find("StartGameWindow");
            // The prefix is stripped before parsing; one second in, the countdown must read 7 to
            // 9.
            Assert.InRange(int.Parse(Text(start, "Users/Countdown").Replace("Match starts in: ", "")), 7, 9);
            Assert.Equal("User: 1 hero", Text(start, "Users/User1/Name"));
            // The rewards [30, 15] appear as place and amount pairs, in order.
            Assert.Equal(new[] { "Top 1", "x 30", "Top 2", "x 15" }, start.Find("Rewards").GetComponentsInChildren<TMP_Text>().Select(t => t.text));

            Assert.True(game.TickUntilState(GameState.Playing));
            game.Tick(1f);
            var hero = game.Hero(1);
            var window = Windows.Find("ActionPhaseWindow");
            Assert.False(start.gameObject.activeSelf);
            Assert.Equal("Peto alive: 3", Text(window, "PetoAlive"));
            Assert.True((Object.FindObjectOfType<PvpGameplayCameraController>().transform.position - hero.Transform.Position).magnitude < 0.1f);

            // 5000 damage kills user 3, which drops the alive count and adds a kill log entry with
            // the killer and victim names.
            Hit(hero, game.Hero(3), 5000);
            game.Tick(0.1f);
            Assert.Equal("Peto alive: 2", Text(window, "PetoAlive"));
            Assert.Equal("User: 1 hero > User: 3 hero", Text(window, "KillLog/KillLogItem(Clone)/Killer") + " > " + Text(window, "KillLog/KillLogItem(Clone)/Victim"));

            var flash = Part(window, "DamageFlash").GetComponent<Image>();
            Hit(game.Hero(2), hero, 10);
            game.Tick(0.1f);
            // The flash shows right after a hit and fades to fully clear within a second.
            Assert.True(flash.color.a > 0.5f);
            game.Tick(1f);
            Assert.Equal(0f, flash.color.a);

            // User 1 dies while two players remain, so after 3.5 seconds the end window must read
            // defeat in second place.
            Hit(game.Hero(2), hero, 5000);
            game.Tick(3.5f);
            Assert.Equal("Defeat Top 2", Text(Windows, "EndGameWindow/Result") + " " + Text(Windows, "EndGameWindow/Position"));
            var holder = Windows.Find("EndGameWindow/Character/Holder");
            // The end window holds a single hero model clone, with its weapon under WeaponBone.
            Assert.Equal("1 Hero(Clone) Weapon(Clone)", $"{holder.childCount} {holder.GetChild(0).name} {holder.GetChild(0).Find("WeaponBone").GetChild(0).name}");
            Assert.NotNull(holder.GetChild(0).GetComponent<Animator>().runtimeAnimatorController);
            Assert.Null(Resources.Load<GameObject>("Models/Characters/Hero").GetComponent<Animator>().runtimeAnimatorController); // the model asset stays as it is
            Assert.False(window.gameObject.activeSelf);
        }

        [Fact]
        public void FloatingTextsAndEffectHandlersAppearAndAreReleased()
        {
            var game = Play("Fox:t1", "Bufeno:t2");
            var (hero, enemy) = (game.Hero(1), game.Hero(2));
            // 120.6 must show as 120, a crit adds CRIT, a miss shows Missed whatever its damage,
            // and the heal shows 40.
            Hit(hero, enemy, 120.6f);
            Hit(hero, enemy, 80, crit: true);
            Hit(hero, enemy, 50, missed: true);
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeHeal, new TakeHealData(hero, hero, 40));
            game.Tick(0.1f);
            var texts = Object.FindObjectsOfType<WorldEventText>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<TMP_Text>().text);
            // Sorting makes the check independent of which text appeared first.
            Assert.Equal(new[] { "120", "40", "80 CRIT", "Missed" }, texts.OrderBy(t => t));
            game.Tick(1f);
            // One second later, none of these texts may still be active.
            Assert.DoesNotContain(Object.FindObjectsOfType<WorldEventText>(), t => t.gameObject.activeSelf);

            // Fox's skill 2 shows its VFX and plays its SFX through handlers that go when their life ends
            hero.CastSpell(1, Vector3.zero, true);
            game.Tick(0.5f);
            // FindObjectsOfType skips inactive objects, so this checks for active VFX and SFX
            // handlers, and two seconds later neither kind may be active.
            Assert.True(Object.FindObjectsOfType<DefaultVfxHandler>().Any() && Object.FindObjectsOfType<DefaultSfxHandler>().Any());
            game.Tick(2f);
            Assert.False(Object.FindObjectsOfType<DefaultVfxHandler>().Any() || Object.FindObjectsOfType<DefaultSfxHandler>().Any());
        }
    }
}
