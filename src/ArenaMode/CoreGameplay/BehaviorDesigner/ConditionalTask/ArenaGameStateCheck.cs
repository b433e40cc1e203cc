/*
 * Condition that succeeds only while AGameController's current state equals the integer in state.
 * It derives from Conditional directly and needs no bot reference.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaGameStateCheck : Conditional
    {
        public SharedInt state;

        public override TaskStatus OnUpdate()
        {
            if (AGameController.Instance.GetCurrentState() != state.Value)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
