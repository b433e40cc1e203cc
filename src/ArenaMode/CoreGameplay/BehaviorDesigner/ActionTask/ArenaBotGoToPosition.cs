/*
 * Behavior-tree action that walks the bot's controlled character toward a shared position through
 * its Supporter. OnStart starts movement once. Each OnUpdate then fails if the character cannot
 * move, succeeds on arrival, and otherwise re-issues MoveToPosition and either keeps running or
 * succeeds at once, depending on waitForFinished.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotGoToPosition : ArenaBaseBotAction
    {
        public SharedVector3 position;
        public SharedFloat stopDistance;
        public SharedBool waitForFinished = true;
        
        private Vector3 direction;
        public override void OnStart()
        {
            base.OnStart();
            BotScript.Supporter.StartMoving();
        }

        public override TaskStatus OnUpdate()
        {
            if (!BotScript.Supporter.ControllingCharacter.CanMove())
            {
                return TaskStatus.Failure;
            }

            direction = position.Value - BotScript.Supporter.ControllingCharacter.Transform.Position;
            // Arrival needs both a finished path and squared distance within the squared
            // stopDistance. For example, stopDistance 2 gives a limit of 4, so an offset of
            // (1,0,1), squared length 2, counts as arrived.
            if (BotScript.Supporter.IsFinishPath() && direction.sqrMagnitude <= Mathf.Pow(stopDistance.Value, 2))
            {
                return TaskStatus.Success;
            }
            
            BotScript.Supporter.MoveToPosition(position.Value);

            // When this is false the move order is sent and the task succeeds in the same tick
            // without waiting to arrive.
            if (waitForFinished.Value)
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }
    }
}
