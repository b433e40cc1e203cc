/*
 * Action that picks a random point in the box between minValue and maxValue, optionally rounds it
 * up to whole numbers, and snaps it to a walkable spot through BotMapHelper. It then stores the
 * result.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaSetRandomVector3 : Action
    {
        public SharedVector3 minValue;
        public SharedVector3 maxValue;
        public SharedBool useIntValue;
        public SharedVector3 storeValue;
        
        public override TaskStatus OnUpdate()
        {
            var x = Random.Range(minValue.Value.x, maxValue.Value.x);
            var y = Random.Range(minValue.Value.y, maxValue.Value.y);
            var z = Random.Range(minValue.Value.z, maxValue.Value.z);
            // CeilToInt rounds upward, so 2.1 becomes 3 and -2.9 becomes -2.
            var randomPosition = useIntValue.Value ? new Vector3(Mathf.CeilToInt(x), Mathf.CeilToInt(y), Mathf.CeilToInt(z)) : new Vector3(x, y, z);

            var resultPosition = BotMapHelper.Instance.GetWalkablePosition(randomPosition);
            // If no walkable position comes back, the raw random point is stored, so storeValue is
            // always written.
            storeValue.SetValue(resultPosition ?? randomPosition);
            
            return TaskStatus.Success;
        }
    }
}
