/*
 * Base for arena condition tasks that fetches BaseBotScript from the same GameObject in OnAwake,
 * unless a subclass has already set it.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public abstract class ArenaBaseBotConditional : Conditional
    {
        public BaseBotScript BotScript { get; protected set; }
        
        public override void OnAwake()
        {
            base.OnAwake();
            if (BotScript == null)
            {
                BotScript = GetComponent<BaseBotScript>();
            }
        }
    }
}
