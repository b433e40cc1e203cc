/*
 * Stores the vector from the bot to fromTarget, normalized when useNormalize is set. It fails when
 * fromTarget is empty.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotGetTargetDirection : ArenaBaseBotAction
    {
        public SharedGameObject fromTarget;
        public SharedBool useNormalize;
        public SharedVector3 storeValue;


        public override TaskStatus OnUpdate()
        {
            if (fromTarget.Value == null)
            {
                return TaskStatus.Failure;
            }

            var dirction = fromTarget.Value.transform.position - BotScript.Supporter.ControllingCharacter.Transform.Position;
            // Without normalizing, the vector's length is the distance: a target 3 units east
            // gives (3, 0, 0).
            storeValue.Value = this.useNormalize.Value ? dirction.normalized : dirction;
            return TaskStatus.Success;
        }
    }
}
