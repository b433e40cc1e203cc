/*
 * Turns typed text commands into pointer events on the on-screen controls, or into a text dump of
 * what is visible. Execute splits a line on spaces and dispatches on the first word. The move,
 * attack and skill commands find a control through reflection on the active
 * LocalUIVirtualInputFilter, then send pointer-down, drag and pointer-up events at its screen
 * centre. Movement is the one held input: pressedMoveControl keeps the joystick pressed between
 * move commands until stop releases it. The screen command prints active texts, filled images and
 * heroes, sorted by hierarchy path or name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ArenaMode.Host
{
    // Typed commands: what the player would see and do on the screen.
    public class HostScreen
    {
        // A pointer dragged this far from a control's centre gives a full-length direction
        private const float DragDistance = 10000f;
        private GameObject pressedMoveControl;

        /// <summary>
        /// Commands are screen, move X Y, stop, attack X Y, skill N X Y and quit. Words after the
        /// expected arguments are ignored.
        /// </summary>
        public void Execute(string line)
        {
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // RemoveEmptyEntries turns an empty or all-space line into no parts, so it does
            // nothing. Repeated spaces between words are also accepted.
            if (parts.Length == 0)
            {
                return;
            }

            switch (parts[0])
            {
                case "screen":
                    PrintScreen();
                    break;

                case "move":
                    if (TryReadDirection(parts, 1, out var moveDirection))
                    {
                        var moveControl = FindControl(filter => GetField<Component>(filter, "moveJoystick"));
                        if (moveControl != null)
                        {
                            // Pointer-down is sent only when this joystick is not already held. A
                            // run of move commands therefore stays one continuous press and only
                            // updates the drag direction.
                            if (pressedMoveControl != moveControl)
                            {
                                Press(moveControl, Vector2.zero, ExecuteEvents.pointerDownHandler);
                                pressedMoveControl = moveControl;
                            }
                            // The direction is normalised, so 'move 1 0' and 'move 5 0' both drag
                            // fully right, while 'move 0 0' puts the pointer at the centre.
                            Press(moveControl, moveDirection, ExecuteEvents.dragHandler);
                        }
                    }
                    break;

                case "stop":
                    // Does nothing when no move is held. Clearing the field lets the next move
                    // send a fresh pointer-down.
                    if (pressedMoveControl != null)
                    {
                        Press(pressedMoveControl, Vector2.zero, ExecuteEvents.pointerUpHandler);
                        pressedMoveControl = null;
                    }
                    break;

                case "attack":
                    if (TryReadDirection(parts, 1, out var attackDirection))
                    {
                        // When the attack holder or its controller is missing, FindControl prints
                        // a message and returns null, and Tap then does nothing.
                        Tap(FindControl(filter => GetField<Transform>(filter, "normalAttackHolder")), attackDirection);
                    }
                    break;

                case "skill":
                    // The spell number is 1-based: 'skill 2 0 1' taps spellHolders[1]. A number
                    // outside 1 to the array length makes the selector return null, so the control
                    // is reported as not on screen. A missing or non-integer number skips without
                    // any message.
                    if (parts.Length > 1 && int.TryParse(parts[1], out var spellIndex) && TryReadDirection(parts, 2, out var spellDirection))
                    {
                        Tap(FindControl(filter =>
                        {
                            var holders = GetField<Transform[]>(filter, "spellHolders");
                            return holders != null && spellIndex >= 1 && spellIndex <= holders.Length ? holders[spellIndex - 1] : null;
                        }), spellDirection);
                    }
                    break;

                case "quit":
                    Console.WriteLine("quit: stopping the match");
                    // ForceStop is skipped when no controller instance exists, but the message is
                    // printed either way.
                    AGameController.Instance?.ForceStop();
                    break;

                default:
                    Console.WriteLine($"unknown command: {line}");
                    break;
            }
        }

        /// <summary>
        /// Reads two floats at index and index+1 with the invariant culture, so '0.5' parses and
        /// '0,5' does not. Too few parts or a bad number prints a hint and leaves direction at
        /// zero.
        /// </summary>
        private static bool TryReadDirection(string[] parts, int index, out Vector2 direction)
        {
            direction = Vector2.zero;
            if (parts.Length < index + 2
                || !float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                || !float.TryParse(parts[index + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
            {
                Console.WriteLine("expected a direction: X Y");
                return false;
            }
            direction = new Vector2(x, y);
            return true;
        }

        // The control on the local player's input filter (the action-phase window)
        private static GameObject FindControl(Func<LocalUIVirtualInputFilter, Component> select)
        {
            // Takes the first active filter found. The selector reads a field of that filter, and
            // the controller is searched in the holder's children, so the holder may be a parent
            // object.
            var filter = Object.FindObjectsOfType<LocalUIVirtualInputFilter>().FirstOrDefault(f => f.isActiveAndEnabled);
            var holder = filter != null ? select(filter) : null;
            var control = holder == null ? null : holder.GetComponentInChildren<BaseSpellUIVirtualController>();
            if (control == null)
            {
                Console.WriteLine("control not on screen");
                return null;
            }
            return control.gameObject;
        }

        private static T GetField<T>(object target, string name) where T : class
        {
            // Matches an instance field of either visibility by exact name. A missing field and a
            // value of another type both give null.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(target) as T;
        }

        /// <summary>
        /// With a non-zero direction, a drag is sent between press and release, and the release
        /// happens at the aimed position. With a zero direction, no drag is sent and the release
        /// happens at the centre.
        /// </summary>
        private static void Tap(GameObject control, Vector2 direction)
        {
            if (control == null)
            {
                return;
            }
            Press(control, Vector2.zero, ExecuteEvents.pointerDownHandler);
            if (direction != Vector2.zero)
            {
                Press(control, direction, ExecuteEvents.dragHandler);
            }
            Press(control, direction, ExecuteEvents.pointerUpHandler);
        }

        private static void Press<T>(GameObject control, Vector2 direction, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            // With a null camera, the world position's x and y are used directly as screen
            // coordinates.
            var centre = RectTransformUtility.WorldToScreenPoint(null, control.transform.position);
            var eventData = new PointerEventData(EventSystem.current)
            {
                pointerId = 0,
                pressPosition = centre,
                position = centre + direction.normalized * DragDistance
            };
            // The event is delivered straight to the control's handlers without raycasting, so it
            // reaches the control even if other UI covers it.
            ExecuteEvents.Execute(control, eventData, handler);
        }

        private static void PrintScreen()
        {
            Console.WriteLine($"--- screen at {Time.time.ToString("0.0", CultureInfo.InvariantCulture)} s ---");
            // Lists only active texts with non-empty content, ordered by hierarchy path.
            foreach (var text in Object.FindObjectsOfType<TMP_Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).OrderBy(t => PathOf(t.transform)))
            {
                Console.WriteLine($"text  {PathOf(text.transform)}: {text.text}");
            }

            // Lists only images of the Filled type, with their fillAmount to two decimals.
            foreach (var image in Object.FindObjectsOfType<Image>().Where(i => i.isActiveAndEnabled && i.type == Image.Type.Filled).OrderBy(i => PathOf(i.transform)))
            {
                Console.WriteLine($"fill  {PathOf(image.transform)}: {image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)}");
            }

            foreach (var hero in Object.FindObjectsOfType<ArenaHero>().OrderBy(h => h.Name))
            {
                var position = hero.Transform.Position;
                // Prints x and z and leaves out y. HP is rounded to whole numbers, and dead heroes
                // get a suffix.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "hero  {0}: position ({1:0.0}, {2:0.0}) hp {3:0}/{4:0}{5}",
                    hero.Name, position.x, position.z, hero.GetCurrentHp(), hero.GetMaxHp(), hero.IsDead() ? " dead" : ""));
            }
        }

        private static string PathOf(Transform transform)
        {
            // Recurses to the parent first, so the path runs from the root down, e.g.
            // Canvas/Hud/Timer.
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }
    }
}
