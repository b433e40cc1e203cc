/*
 * Moves the bot toward a target GameObject until it is within stopDistance. OnStart turns on
 * movement. Each OnUpdate re-reads the target's position and issues a new move order, so the bot
 * follows a moving target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotFollowTarget : ArenaBaseBotAction
    {
        public SharedGameObject target;
        public SharedFloat stopDistance;

        /// <summary>
        /// Do wait the bot until it arrived target?
        /// </summary>
        public SharedBool waitForFinished = true;

        private Vector3 direction;
        private Vector3 lastPosition;


        public override void OnStart()
        {
            base.OnStart();
            BotScript.Supporter.StartMoving();
        }

        public override TaskStatus OnUpdate()
        {
            // Fails instead of waiting while the character can't move, which lets the tree choose
            // another branch.
            if (!BotScript.Supporter.ControllingCharacter.CanMove())
            {
                return TaskStatus.Failure;
            }
            
            // if target doesn't exist
            if (target.Value == null)
            {
                return TaskStatus.Failure;
            }

            lastPosition = target.Value.transform.position;
            direction = lastPosition - BotScript.Supporter.ControllingCharacter.Transform.Position;

            // Compares squared distances, so a stopDistance of 2 succeeds once the squared offset
            // is at most 4.
            if (direction.sqrMagnitude <= Mathf.Pow(stopDistance.Value, 2))
            {
                return TaskStatus.Success;
            }

            BotScript.Supporter.MoveToPosition(lastPosition);

            // When true, the task keeps returning Running and re-targeting each frame until within
            // stopDistance. When false, it issues one move and succeeds at once.
            if (waitForFinished.Value)
                return TaskStatus.Running;

            return TaskStatus.Success;
        }
    }
}
