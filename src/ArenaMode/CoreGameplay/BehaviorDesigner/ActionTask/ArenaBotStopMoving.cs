/*
 * Action that stops both the Supporter's path following and the character's own movement, then
 * reports Success in one tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotStopMoving : ArenaBaseBotAction
    {
        public override TaskStatus OnUpdate()
        {
            BotScript.Supporter.StopMoving();
            BotScript.Supporter.ControllingCharacter.StopMovement();
            return TaskStatus.Success;
        }
    }
}
