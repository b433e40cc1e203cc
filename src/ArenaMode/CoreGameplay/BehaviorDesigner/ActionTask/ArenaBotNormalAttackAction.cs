/*
 * Action that makes the controlled character attack along the shared attackDirection and reports
 * Success in the same tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotNormalAttackAction : ArenaBaseBotAction
    {
        public SharedVector3 attackDirection;
        
        public override TaskStatus OnUpdate()
        {
            BotScript.Supporter.ControllingCharacter.Attack(attackDirection.Value, true);
            
            return TaskStatus.Success;
        }
    }
}
