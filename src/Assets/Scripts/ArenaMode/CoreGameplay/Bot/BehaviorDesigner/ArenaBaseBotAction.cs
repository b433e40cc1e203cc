/*
 * The base class for the arena bot actions. In OnAwake it finds the BaseBotScript on the same
 * GameObject, which every subclass uses to reach the supporter and character.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;


namespace ArenaMode.CoreGameplay
{
    public abstract class ArenaBaseBotAction : Action
    {
        public BaseBotScript BotScript { get; protected set; }


        public override void OnAwake()
        {
            base.OnAwake();

            // The lookup runs only when BotScript is unset, so a subclass that assigns it earlier
            // keeps its own value.
            if (BotScript == null)
            {
                BotScript = GetComponent<BaseBotScript>();
            }
        }
    }
}
