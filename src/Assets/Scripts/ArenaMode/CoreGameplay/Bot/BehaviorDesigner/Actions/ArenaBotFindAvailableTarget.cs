/*
 * Picks the nearest unit the bot may target and stores its container in storeValue. OnStart fixes
 * the search radius, either the character's sight range or findRange. FindTarget then filters
 * entities: it rejects removed ones, the bot itself, anything that isn't a Unit, anything out of
 * range or behind HardBlock geometry, anything that can't be targeted, and anything whose
 * bush-vision handler hides it from the bot. FindTarget is virtual, so subclasses can replace the
 * selection while keeping OnStart's range.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotFindAvailableTarget : ArenaBaseBotAction
    {
        public SharedGameObject storeValue;
        public SharedBool useCharacterRange = true;
        public SharedFloat findRange;
        /// <summary>
        /// Set once in OnStart and reused by every OnUpdate of that run, so a change to sight range
        /// shows only on the next start.
        /// </summary>
        protected float range;

        
        public override void OnStart()
        {
            var character = BotScript.Supporter.ControllingCharacter;
            range = useCharacterRange.Value ? character.GetSightRange() : findRange.Value;
        }
        
        public override TaskStatus OnUpdate()
        {
            FindTarget();
            return TaskStatus.Success;
        }

        protected virtual void FindTarget()
        {
            var character = BotScript.Supporter.ControllingCharacter;

            var target = AGameController.Instance.FindNearestEntity(character.Transform.Position, entity =>
            {
                if (entity.IsRemoved) // is dead
                    return false;

                if (entity == character) // if is owner
                    return false;

                if (entity.Tag != EntityTag.Unit)
                    return false;

                // Compares squared distances: a range of 8 rejects entities whose squared distance
                // exceeds 64.
                if ((character.Transform.Position - entity.Transform.Position).sqrMagnitude >
                    Mathf.Pow(range, 2)) // out of range
                    return false;

                if (RayCastCheck(character.Transform.Position, entity.Transform.Position))
                    return false; // out of sight
                
                if(!entity.CanBeTargeted())
                    return false;

                // Entities with no bush-vision handler skip this check and count as visible.
                if (entity.BushVisionHandler != null && !entity.BushVisionHandler.CanBeSeen(character))
                    return false;
                
                if (entity.Tag != EntityTag.Unit)
                    return false;

                return true;
            });

            // Null when no entity passes, which clears any target stored earlier.
            storeValue.SetValue(target?.GetContainer());
        }

        /// <summary>
        /// Both points are set to height 0.5. It returns true if a HardBlock collider lies between
        /// them.
        /// </summary>
        private bool RayCastCheck(Vector3 fromPosition, Vector3 targetPosition)
        {
            fromPosition.y = 0.5f;
            targetPosition.y = 0.5f;
            
            Ray ray = new Ray(fromPosition, targetPosition - fromPosition);
            LayerMask mask = 1 << LayerMask.NameToLayer("HardBlock");
            
            return Physics.Raycast(ray, (targetPosition - fromPosition).magnitude, mask);
        }
    }
}
