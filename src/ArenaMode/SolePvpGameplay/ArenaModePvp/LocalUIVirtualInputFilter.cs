/*
 * Turns the local virtual controls into server RPCs on the local player. The movement joystick
 * sends move input. The normal attack control sends holding input while pressed and dragged, then
 * a release with the final direction. Spell controls send a cast: button-style spells when
 * released inside the button, drag-style spells at the end of a drag. `RegisterSpellController`
 * rebuilds the controls for a hero from prefabs named by each spell's data. Press-down state is
 * tracked, so a release or drag end casts only after a matching press.
 */
using ArenaMode.CoreGameplay;
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class LocalUIVirtualInputFilter : MonoBehaviour
    {
        [SerializeField]
        private NormalAttackUIJoystick moveJoystick;
        [SerializeField]
        private Transform normalAttackHolder;
        [SerializeField]
        private Transform[] spellHolders;

        private readonly List<BaseSpellUIVirtualController> controllers = new List<BaseSpellUIVirtualController>();
        /// <summary>
        /// Indexes of spell controls that were pressed down and not yet released.
        /// </summary>
        private readonly HashSet<int> pressingSpells = new HashSet<int>();
        /// <summary>
        /// True between an attack press-down and its release.
        /// </summary>
        private bool isAttackPressing;

        /// <summary>
        /// Null when there is no game controller. All send methods then drop input silently.
        /// </summary>
        private ArenaNetworkPlayer LocalPlayer => AGameController.Instance != null ? AGameController.Instance.LocalPlayer : null;

        private void Awake()
        {
            // Subscribed once in `Awake`, independent of hero registration.
            if (moveJoystick != null)
            {
                moveJoystick.onDragging += OnMoveDragging;
                moveJoystick.onEndDragging += OnMoveEndDragging;
            }
        }

        public void RegisterSpellController(IArenaHero hero)
        {
            // Old controls are destroyed first, so registering a new hero does not stack
            // duplicates.
            ClearControllers();

            // Index -1 marks the normal attack, apart from spell indexes that start at 0.
            var normalAttackController = CreateController(hero.GetNormalAttackSpell(), normalAttackHolder, -1);
            if (normalAttackController != null)
            {
                normalAttackController.onPressDown += OnAttackPressDown;
                normalAttackController.onDragging += OnAttackDragging;
                normalAttackController.onEndDragging += OnAttackEndDragging;
            }

            // One spell is looked up per holder, so the holder count caps how many spell controls
            // exist. Holders whose spell is missing are skipped.
            for (int i = 0; i < spellHolders.Length; i++)
            {
                var controller = CreateController(hero.GetSpellByIndex(i), spellHolders[i], i);
                if (controller == null)
                {
                    continue;
                }

                controller.onPressDown += OnSpellPressDown;
                // Button spells cast on press-up and drag spells on drag end. Each control
                // subscribes to only one of those callbacks.
                if (controller.IsButtonSpell())
                {
                    controller.onPressUp += OnSpellButtonPressUp;
                }
                else
                {
                    controller.onEndDragging += OnSpellEndDragging;
                }
            }
        }

        private BaseSpellUIVirtualController CreateController(IArenaSpell spell, Transform holder, int index)
        {
            // A missing spell, spell data or holder is skipped silently; only a missing prefab
            // logs an error.
            if (spell == null || spell.SpellData == null || holder == null)
            {
                return null;
            }

            var prefab = Resources.Load<BaseSpellUIVirtualController>(spell.SpellData.VirtualControllerPath);
            if (prefab == null)
            {
                Debug.LogError($"Cannot find virtual controller [{spell.SpellData.VirtualControllerPath}]");
                return null;
            }

            var controller = Instantiate(prefab, holder);
            // Centers the control inside its holder.
            controller.transform.localPosition = Vector3.zero;
            // The index given here is the one the filter's handlers expect to receive back.
            controller.SetData(index, spell);
            controllers.Add(controller);
            return controller;
        }

        private void ClearControllers()
        {
            foreach (var controller in controllers)
            {
                if (controller != null)
                {
                    Destroy(controller.gameObject);
                }
            }
            controllers.Clear();
            // Press state is reset along with the controls, so a release arriving after the
            // rebuild cannot cast.
            pressingSpells.Clear();
            isAttackPressing = false;
        }

        private void OnMoveDragging(int index, Vector2 direction)
        {
            // A drag with zero direction is sent as not pressing.
            SendMove(direction != Vector2.zero, direction);
        }

        private void OnMoveEndDragging(int index, Vector2 direction)
        {
            SendMove(false, Vector2.zero);
        }

        private void SendMove(bool isPressing, Vector2 direction)
        {
            var player = LocalPlayer;
            if (player != null)
            {
                player.ServerRpcCharacterMove(new MoveInputData { isPressing = isPressing, inputDirection = direction });
            }
        }

        private void OnAttackPressDown(int index)
        {
            isAttackPressing = true;
            // Pressing alone starts holding with no direction yet.
            SendAttack(AttackInputData.AttackInputStatus.holding, Vector2.zero);
        }

        private void OnAttackDragging(int index, Vector2 direction)
        {
            // Drags are ignored unless a press-down came first.
            if (isAttackPressing)
            {
                SendAttack(AttackInputData.AttackInputStatus.holding, direction);
            }
        }

        private void OnAttackEndDragging(int index, Vector2 direction)
        {
            // Only the first end-drag after a press sends a release, so a press yields one
            // release.
            if (!isAttackPressing)
            {
                return;
            }
            isAttackPressing = false;
            SendAttack(AttackInputData.AttackInputStatus.release, direction);
        }

        private void SendAttack(AttackInputData.AttackInputStatus status, Vector2 direction)
        {
            var player = LocalPlayer;
            if (player != null)
            {
                player.ServerRpcCharacterAttack(new AttackInputData { status = (int)status, inputDirection = direction });
            }
        }

        private void OnSpellPressDown(int index)
        {
            pressingSpells.Add(index);
        }

        private void OnSpellButtonPressUp(int index, bool isInside)
        {
            // `Remove` is true only when the index was pressed, so each press casts at most once.
            // For example, pressing spell 1 and releasing outside the button removes the entry
            // without casting.
            if (pressingSpells.Remove(index) && isInside)
            {
                SendCastSpell(index, Vector2.zero);
            }
        }

        private void OnSpellEndDragging(int index, Vector2 direction)
        {
            // Drag spells cast in the final drag direction.
            if (pressingSpells.Remove(index))
            {
                SendCastSpell(index, direction);
            }
        }

        private void SendCastSpell(int index, Vector2 direction)
        {
            var player = LocalPlayer;
            if (player != null)
            {
                player.ServerRpcCharacterCastSpell(new CastSpellInputData { spellIndex = index, inputDirection = direction });
            }
        }
    }
}
