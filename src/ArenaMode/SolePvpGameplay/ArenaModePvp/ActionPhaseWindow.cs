/*
 * Shows the action-phase HUD inside the window framework: a count of live peto, a kill log and a
 * red flash when the controlled hero takes damage. Properties passed in when the window opens set
 * the first count and the hero. OnPropertiesSet moves the damage subscription from any earlier
 * hero to the new one and registers that hero with the virtual input filter. While listeners are
 * attached, count updates and kill logs arrive on the shared soleSurvivalGameplay event channel
 * and go to the text and the kill log panel.
 */
using deVoid.UIFramework;
using TMPro;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    [System.Serializable]
    public class ActionPhaseWindowProperties : WindowProperties
    {
        /// <summary>
        /// Only the starting count comes from here; later counts arrive through the
        /// UIPetoAliveCountUpdate event.
        /// </summary>
        public int petoAlive;
        public IArenaHero controllingHero;
    }

    public class ActionPhaseWindow : AWindowController<ActionPhaseWindowProperties>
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

        /// <summary>
        /// Hero whose onUnitTakeDamage currently has the handler attached, kept so the handler can
        /// be detached before another hero is bound.
        /// </summary>
        private IArenaHero controllingHero;

        protected override void OnPropertiesSet()
        {
            base.OnPropertiesSet();
            UpdateTextPetoAlive(Properties.petoAlive);

            // Detaching first means applying new properties neither leaves the handler on the old
            // hero nor adds it twice to the same hero.
            if (controllingHero != null)
            {
                controllingHero.onUnitTakeDamage -= OnControllingHeroTakeDamage;
            }
            // With no hero in the new properties, the previous hero stays stored but no longer has
            // the handler attached.
            if (Properties.controllingHero != null)
            {
                controllingHero = Properties.controllingHero;
                virtualInputFilter.RegisterSpellController(Properties.controllingHero);
                controllingHero.onUnitTakeDamage += OnControllingHeroTakeDamage;
            }
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            ArenaNetworkEventManager.soleSurvivalGameplay.RegisterListener(PvpGameplayEventID.UIPetoAliveCountUpdate, OnPetoAliveUpdate);
            ArenaNetworkEventManager.soleSurvivalGameplay.RegisterListener(PvpGameplayEventID.UIShowKillLog, OnShowKillLog);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            ArenaNetworkEventManager.soleSurvivalGameplay.RemoveListener(PvpGameplayEventID.UIPetoAliveCountUpdate, OnPetoAliveUpdate);
            ArenaNetworkEventManager.soleSurvivalGameplay.RemoveListener(PvpGameplayEventID.UIShowKillLog, OnShowKillLog);
        }

        private void OnPetoAliveUpdate(object obj)
        {
            // The payload must be a boxed int; any other type makes the unboxing cast throw
            // InvalidCastException.
            var petoAliveCount = (int)obj;
            UpdateTextPetoAlive(petoAliveCount);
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
    }
}
