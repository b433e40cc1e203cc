/*
 * Ties a bot's behaviour tree to the character it controls through an IAISupporter. LinkHandler
 * subscribes to the character's death and status-change events. When the character dies, the tree
 * is disabled and the movement agent is stopped. When statuses change, the agent may move only
 * while none of Stun, Knockback or LockMovement is set. OnDestroy removes the same handlers.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;


namespace ArenaMode.CoreGameplay
{
    public class BaseBotScript : MonoBehaviour
    {
        [SerializeField] private float findTargetRate = 0.5f;
        [SerializeField] private BehaviorTree behaviorTree;

        public IAISupporter Supporter { get; protected set; }


        public virtual void LinkHandler(IAISupporter supporter)
        {
            // Handlers are detached from the previously linked character first, so relinking
            // doesn't leave the old character driving this bot or subscribe twice.
            if (this.Supporter != null)
            {
                this.Supporter.ControllingCharacter.onUnitDie -= OnUnitDie;
                this.Supporter.ControllingCharacter.Statuses.onStatusesChanged -= OnStatusesChanges;
            }

            Supporter = supporter;
            
            Supporter.ControllingCharacter.onUnitDie += OnUnitDie;
            Supporter.ControllingCharacter.Statuses.onStatusesChanged += OnStatusesChanges;
        }

        private void OnDestroy()
        {
            if (Supporter != null)
            {
                Supporter.ControllingCharacter.onUnitDie -= OnUnitDie;
                Supporter.ControllingCharacter.Statuses.onStatusesChanged -= OnStatusesChanges;
            }
        }
        
        private void OnUnitDie(IArenaEntity suspect, IArenaEntity victim)
        {
            // Disables the tree before halting the agent, so no further tree tasks run on the dead
            // character.
            behaviorTree.DisableBehavior();
            Supporter.StopMoving();
            Supporter.SetAIAgentCanMove(false);
            Supporter.SetAIAgentIsStopped(true);
        }
        
        private void OnStatusesChanges()
        {
            bool isStun = Supporter.ControllingCharacter.Statuses.GetStatusValue(CharacterStatusType.Stun);
            bool isKnocked = Supporter.ControllingCharacter.Statuses.GetStatusValue(CharacterStatusType.Knockback);
            bool isLockMovement = Supporter.ControllingCharacter.Statuses.GetStatusValue(CharacterStatusType.LockMovement);

            // For example, with only Stun set, moveableState is false, so the agent gets CanMove
            // false and IsStopped true; clearing the stun sets both back.
            bool moveableState = !(isStun || isKnocked || isLockMovement);
            
            Supporter.SetAIAgentCanMove(moveableState);
            Supporter.SetAIAgentIsStopped(!moveableState);
        }
    }
}
