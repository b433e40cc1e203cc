/*
 * Base game controller that turns core gameplay network events into changes on entities and into
 * floating text. It subscribes its handlers to ArenaNetworkEventManager.coreGameplay alongside the
 * base listeners, and applies damage, heals and buffs to targets that implement the matching
 * interfaces. On the server it sends observer RPCs so that clients post damage and heal text
 * events. Entities added through AddEntityToManager report their deaths as CharacterDie events,
 * which come back to OnCharacterDie. It also holds the local hero and a shared DamageLogger, and
 * can attach an AI supporter and a bot script to a hero.
 */
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public abstract class CoreGameplayGameController : AGameController
    {
        /// <summary>
        /// Set only through SetLocalHero, so the OnSetLocalHero event is posted each time it
        /// changes.
        /// </summary>
        protected ArenaHero localHero;
        /// <summary>
        /// Every damage hit applied in OnEntityTakeDamage is recorded here before the target takes
        /// it.
        /// </summary>
        protected DamageLogger damageLogger = new DamageLogger();

        protected override void RegisterListeners()
        {
            // Base listeners are registered first, then the core gameplay ones; RemoveListeners
            // follows the same order.
            base.RegisterListeners();
            CoreGameplayRegisterListeners();
        }
        
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            CoreGameplayRemoveListeners();
        }

        protected void CoreGameplayRegisterListeners()
        {
            // Each handler registered here has a matching RemoveListener in
            // CoreGameplayRemoveListeners, so adding an event means adding it to both.
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.CreatePowerUp, OnCreatePowerUp);
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.EntityTakeDamage, OnEntityTakeDamage);
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.EntityTakeHeal, OnEntityTakeHeal);
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.EntityTakeBuff, OnEntityTakeBuff);
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.EntityBushVisionChange, OnEntityBushVisionChange);
        }

        protected void CoreGameplayRemoveListeners()
        {
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.CharacterDie, OnCharacterDie);
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.EntityTakeDamage, OnEntityTakeDamage);
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.EntityTakeHeal, OnEntityTakeHeal);
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.EntityTakeBuff, OnEntityTakeBuff);
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.CreatePowerUp, OnCreatePowerUp);
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.EntityBushVisionChange, OnEntityBushVisionChange);
        }
        
        protected void SetLocalHero(ArenaHero hero)
        {
            this.localHero = hero;
            // The field is assigned before the event is posted, so overrides and listeners see the
            // new hero.
            OnLocalHeroSet();
        }

        protected virtual void OnLocalHeroSet()
        {
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.OnSetLocalHero, localHero);
        }
        
        protected virtual void CreateBotController(ArenaHero hero, string characterId)
        {
            // The bot config is loaded by the character id and then used both to initialise the AI
            // supporter and to choose the behaviour script.
            var botConfig = AContentProvider.Instance.GetBotConfig(characterId);
            var aiSupporter = hero.gameObject.AddComponent<CharacterAISupporter>();
            aiSupporter.InitializeBot(botConfig);
            // ------------ Add Bot controller --------
            var creator = ArenaServiceLocator.GetService<IBotScriptCreator>();
            // The bot script is named after the hero and linked to the supporter added above, so
            // the supporter must exist first.
            var bot = creator.CreateBotScript(botConfig.BehaviorPath);
            bot.name = hero.Name;
            bot.LinkHandler(aiSupporter);
        }

        #region Entity Events

        protected virtual void OnEntityBushVisionChange(object obj)
        {

        }

        protected virtual void OnCreatePowerUp(object obj)
        {
        }

        protected virtual void OnCharacterDie(object obj)
        {
        }
        
        protected virtual void OnEntityTakeDamage(object obj)
        {
            // Any payload that is not TakeDamageData is ignored.
            if(obj is not TakeDamageData takeDamageData) return;
            if (takeDamageData.target is IArenaAttackableEntity attackable)
            {
                // A missed hit, or a target that cannot take damage, is neither logged nor
                // applied, but it may still show text below.
                if (!takeDamageData.isMissed && attackable.CanTakeDamage())
                {
                    damageLogger.Log(takeDamageData.from, takeDamageData.target, takeDamageData.damage);
                    attackable.TakeDamage(takeDamageData.from, takeDamageData.damage, true);
                }

                // Only the server sends the text RPC. CanTakeDamage is checked again after the
                // hit, and damage below 1, such as 0.6, shows no text.
                if (IsServer)
                {
                    if (attackable.CanTakeDamage() && takeDamageData.damage >= 1)
                    {
                        ClientRpcShowTextDamage(takeDamageData.target.Transform.Position, takeDamageData.damage, takeDamageData.isCrit, takeDamageData.isMissed);
                    }
                }
            }
        }
        
        [ObserversRpc]
        protected void ClientRpcShowTextDamage(Vector3 position, float damage, bool isCrit, bool isMissed)
        {
            DoShowTextDamage(position, damage, isCrit, isMissed);
        }
        
        protected virtual void DoShowTextDamage(Vector3 position, float damage, bool isCrit, bool isMissed)
        {
            // Damage is truncated to an int for display, so 12.9 shows as "12".
            var data = new WorldEventDamageTextData(position, ((int)damage).ToString(), isCrit, isMissed);
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.TextServiceShowDamage, data);
        }

        protected virtual void OnEntityTakeHeal(object obj)
        {
            // A null payload passes the cast and returns at the next line; a payload of another
            // type makes the cast throw.
            var takeHealData = (TakeHealData)obj;
            if(takeHealData == null) return;    
            if (IsServer)
            {
                // Heal text is sent before the heal is applied, and only for amounts of at least
                // 1.
                if (takeHealData.healAmount >= 1)
                {
                    ClientRpcShowTextHeal(takeHealData.target.Transform.Position, takeHealData.healAmount);
                }
            }
            if (takeHealData.target is IArenaAttackableEntity attackable)
            {
                attackable.TakeHeal(takeHealData.from, takeHealData.healAmount);
            } 
        }
        
        [ObserversRpc]
        private void ClientRpcShowTextHeal(Vector3 position, float healAmount)
        {
            DoShowTextHeal(position, healAmount);
        }
        
        private void DoShowTextHeal(Vector3 position, float healAmount)
        {
            var data = new WorldEventTextData(position, ((int)healAmount).ToString());
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.TextServiceShowHeal, data);
        }

        protected virtual void OnEntityTakeBuff(object obj)
        {
            TakeBuffData takeBuffData = (TakeBuffData)obj;
            if (takeBuffData.target is IBuffableEntity buffable)
            {
                buffable.TakeBuff(takeBuffData.buffId, takeBuffData.from, takeBuffData.target, takeBuffData.additionalTakeBuffData);
            }
        }
        #endregion

        public override void AddEntityToManager(IArenaEntity arenaEntity)
        {
            if (arenaEntity is IArenaAttackableEntity attackableEntity)
            {
                // Only attackable entities are hooked to death; other entities get no subscription
                // here.
                attackableEntity.onUnitDie += OnEntityDie;
            }
        }
        
        protected virtual void OnEntityDie(IArenaEntity suspect, IArenaEntity victim)
        {
            // Deaths are re-posted as CharacterDie events, which this controller also listens to
            // through OnCharacterDie.
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.CharacterDie, new CharacterDieData(suspect, victim));
        }
    }
}
