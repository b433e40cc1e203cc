/*
 * Condition that mirrors the controlled character's CanAttack each tick: Success when it returns
 * true, Failure otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotAbleToAttack : ArenaBaseBotConditional
    {
        public override TaskStatus OnUpdate()
        {
            if (!BotScript.Supporter.ControllingCharacter.CanAttack())
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
