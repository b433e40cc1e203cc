/*
 * Condition that succeeds when the character is within compareDistance of the shared position,
 * edge included.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotComparePosition : ArenaBaseBotConditional
    {
        public SharedVector3 position;
        public SharedFloat compareDistance;
        
        public override TaskStatus OnUpdate()
        {
            // For example, an offset of (3,0,4) has squared length 25, so it passes for
            // compareDistance 5 and fails for 4.9, whose square is 24.01.
            return (position.Value - BotScript.Supporter.ControllingCharacter.Transform.Position).sqrMagnitude
                   <= Mathf.Pow(compareDistance.Value, 2) 
                ? TaskStatus.Success 
                : TaskStatus.Failure;
        }
    }
}
