/*
 * Stores the nearest LevelCrateProp the bot could reach: not removed, not the bot itself, not
 * blocked by HardBlock geometry, and within range. When nothing matches, it stores null and still
 * returns Success, so later tasks must handle an empty target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotFindAvailableCrate : ArenaBaseBotAction
    {
        public SharedGameObject storeValue;
        public SharedFloat range;


        public override TaskStatus OnUpdate()
        {
            var character = BotScript.Supporter.ControllingCharacter;

            var targetCrate = AGameController.Instance.FindNearestEntity(character.Transform.Position, entity =>
            {
                if (entity.IsRemoved)   // is dead
                    return false;

                if (entity == character)  // if is owner
                    return false;
                
                // RayCastCheck returns true when something blocks the path, so a crate behind a
                // HardBlock is rejected.
                if (RayCastCheck(character.Transform.Position, entity.Transform.Position))
                    return false; // don't see each other

                // Squared distances are compared to avoid a square root; for example, a range of 5
                // gives a limit of 25.
                if ((character.Transform.Position - entity.Transform.Position).sqrMagnitude > Mathf.Pow(range.Value, 2)) // out of range
                    return false;

                if (!(entity is LevelCrateProp))
                    return false;

                return true;
            });

            storeValue.SetValue(targetCrate?.GetContainer());
            return TaskStatus.Success;
        }
        
        private bool RayCastCheck(Vector3 fromPosition, Vector3 targetPosition)
        {
            // Both ends are set to height 0.5, so the ray runs level whatever the entities'
            // heights.
            fromPosition.y = 0.5f;
            targetPosition.y = 0.5f;
            
            Ray ray = new Ray(fromPosition, targetPosition - fromPosition);
            // The bit for the HardBlock layer, so only colliders on that layer can block the ray.
            LayerMask mask = 1 << LayerMask.NameToLayer("HardBlock");
            
            return Physics.Raycast(ray, (targetPosition - fromPosition).magnitude, mask);
        }
    }
}
