/*
 * Condition that succeeds when the character's status of statusType equals checkValue, so one task
 * can test for a status being either on or off.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaCharacterStatusCheck : ArenaBaseBotConditional
    {
        public CharacterStatusType statusType;
        public SharedBool checkValue;

        public override TaskStatus OnUpdate()
        {
            // A missing BotScript or Supporter gives Failure rather than an exception.
            if (BotScript == null || BotScript.Supporter == null)
            {
                return TaskStatus.Failure;
            }
            
            if (BotScript.Supporter.ControllingCharacter.Statuses.GetStatusValue(statusType) != checkValue.Value)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
