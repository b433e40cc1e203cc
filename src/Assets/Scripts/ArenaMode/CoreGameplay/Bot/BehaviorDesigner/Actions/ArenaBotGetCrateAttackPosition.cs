/*
 * Fails when no crate is set. Otherwise it asks BotMapHelper for an attack position, passing the
 * crate's position, the bot's own position and a fixed 2f, then stores the result for later
 * movement tasks.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotGetCrateAttackPosition : ArenaBaseBotAction
    {
        public SharedGameObject targetGameObject;
        public SharedVector3 storeValue;


        public override TaskStatus OnUpdate()
        {
            if (targetGameObject.Value == null)
            {
                return TaskStatus.Failure;
            }

            var attackPosition = BotMapHelper.Instance.GetCrateAttackPosition(targetGameObject.Value.transform.position,
                                                                              this.BotScript.Supporter.ControllingCharacter.Transform.Position,
                                                                              2f);
            storeValue.SetValue(attackPosition);
            return TaskStatus.Success;
        }
    }
}
