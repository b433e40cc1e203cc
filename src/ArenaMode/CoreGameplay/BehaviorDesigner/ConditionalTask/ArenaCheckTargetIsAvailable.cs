/*
 * Condition that treats a target as usable only when it is set, has an IArenaEntity component, and
 * is not marked removed. If that entity is a character, it must also be alive.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaCheckTargetIsAvailable : ArenaBaseBotConditional
    {
        public SharedGameObject target;
        
        public override TaskStatus OnUpdate()
        {
            if (target.Value == null)
            {
                return TaskStatus.Failure;
            }
            
            if (!target.Value.TryGetComponent<IArenaEntity>(out var arenaEntity))
            {
                return TaskStatus.Failure;
            }
            
            if (arenaEntity.IsRemoved)
            {
                return TaskStatus.Failure;
            }
            
            // Entities that are not characters skip the death test and pass once they are not
            // removed.
            if (arenaEntity is IArenaCharacter character && character.IsDead())
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
