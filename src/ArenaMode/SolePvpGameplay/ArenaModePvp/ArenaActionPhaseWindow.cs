/*
 * Shows the same action-phase HUD as ActionPhaseWindow, but built on UIWindow and fed from stored
 * event data instead of window properties. Each time it is enabled, it reads
 * ArenaActionPhaseWindowData stored under ArenaActionPhase.ActionPhaseData, shows the count,
 * rebinds the damage flash to the given hero and starts listening for count and kill log network
 * events. Disabling removes the hero subscription and both listeners, so enable and disable have
 * to stay paired.
 */
using Game.UI;
using TMPro;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class ArenaActionPhaseWindowData
    {
        public int petoAlive;
        public IArenaHero controllingHero;
    }

    public class ArenaActionPhaseWindow : UIWindow
    {
        [SerializeField]
        private TMP_Text textPetoAlive;
        private string petoAliveFormat = "Peto alive: {0}";
        [SerializeField]
        private TakeDamageScreenVfx takeDamageScreenVfx;
        [SerializeField]
        private KillLogPanel killLogPanel;
        [SerializeField]
        private LocalUIVirtualInputFilter virtualInputFilter;

        private IArenaHero controllingHero;

        protected override void OnEnabled()
        {
            base.OnEnabled();
            // If GetData returns null, reading petoAlive on the next line throws, so the data is
            // expected to be stored before the window is enabled.
            var data = EventManager.GetData<ArenaActionPhaseWindowData>(ArenaActionPhase.ActionPhaseData);
            UpdateTextPetoAlive(data.petoAlive);

            // Detaching first prevents a second subscription if OnEnabled runs again while the
            // same hero is still bound.
            if (controllingHero != null)
            {
                controllingHero.onUnitTakeDamage -= OnControllingHeroTakeDamage;
            }
            if (data.controllingHero != null)
            {
                controllingHero = data.controllingHero;
                virtualInputFilter.RegisterSpellController(controllingHero);
                data.controllingHero.onUnitTakeDamage += OnControllingHeroTakeDamage;
            }

            // Registered on enable and removed on disable, so these handlers only run while the
            // window is enabled.
            ArenaNetworkEventManager.soleSurvivalGameplay.RegisterListener(PvpGameplayEventID.UIPetoAliveCountUpdate, OnPetoAliveUpdate);
            ArenaNetworkEventManager.soleSurvivalGameplay.RegisterListener(PvpGameplayEventID.UIShowKillLog, OnShowKillLog);
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();
            // Only the subscription is dropped; the stored reference stays, and the next OnEnabled
            // detaches it again before binding the new hero.
            if (controllingHero != null)
            {
                controllingHero.onUnitTakeDamage -= OnControllingHeroTakeDamage;
            }
            ArenaNetworkEventManager.soleSurvivalGameplay.RemoveListener(PvpGameplayEventID.UIPetoAliveCountUpdate, OnPetoAliveUpdate);
            ArenaNetworkEventManager.soleSurvivalGameplay.RemoveListener(PvpGameplayEventID.UIShowKillLog, OnShowKillLog);
        }

        private void UpdateTextPetoAlive(int count)
        {
            Debug.Log($"update peto alive: {count}");
            textPetoAlive.text = string.Format(petoAliveFormat, count);
        }

        private void OnShowKillLog(object obj)
        {
            var data = (ShowKillLogData)obj;
            killLogPanel.ShowKillLog(data);
        }

        private void OnControllingHeroTakeDamage(IArenaAttackableEntity entity, float damage)
        {
            takeDamageScreenVfx.Trigger();
        }

        private void OnPetoAliveUpdate(object obj)
        {
            // The payload must be a boxed int, or the unboxing cast throws.
            var petoAliveCount = (int)obj;
            UpdateTextPetoAlive(petoAliveCount);
        }
    }
}
