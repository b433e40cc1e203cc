/*
 * Condition that succeeds when the target GameObject lies within a radius of the controlled
 * character. The radius is either the character's sight range or the shared range value.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotCheckTargetIsInRange : ArenaBaseBotConditional
    {
        public SharedGameObject target;
        [Space]
        public SharedBool useCharacterRange;
        public SharedFloat range;
        
        public override TaskStatus OnUpdate()
        {
            // An unset target fails instead of throwing.
            if (target.Value == null)
            {
                return TaskStatus.Failure;
            }
            
            var compareRange = useCharacterRange.Value ? BotScript.Supporter.ControllingCharacter.GetSightRange() : range.Value;
            // Compares squared lengths, and the edge counts as inside: with range 5, a target
            // exactly 5 away succeeds.
            if (!((target.Value.transform.position - BotScript.Supporter.ControllingCharacter.Transform.Position).sqrMagnitude <= Mathf.Pow(compareRange, 2)))
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
