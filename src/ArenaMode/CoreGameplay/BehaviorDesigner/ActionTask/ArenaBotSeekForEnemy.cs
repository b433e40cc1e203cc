/*
 * Action that runs the inherited FindTarget search each tick until storeValue holds a target or a
 * time limit passes. Both outcomes return Success, so a caller must read storeValue to tell them
 * apart. OnStart records the start time and picks a fixed or random limit, and OnPause shifts the
 * start time so paused time is not counted.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotSeekForEnemy : ArenaBotFindAvailableTarget
    {
        public SharedFloat seekTime;
        public SharedBool randomSeekTime = false;
        public SharedFloat randomSeekTimeMin = 1;
        public SharedFloat randomSeekTimeMax = 1;
        
        private float waitDuration;
        private float startTime;
        private float pauseTime;
        
        public override void OnStart()
        {
            base.OnStart();

            startTime = Time.time;
            if (randomSeekTime.Value)
            {
                // With the default min and max of 1, the limit is always 1 second.
                waitDuration = Random.Range(randomSeekTimeMin.Value, randomSeekTimeMax.Value);
            }
            else
            {
                waitDuration = seekTime.Value;
            }
        }

        public override TaskStatus OnUpdate()
        {
            Debug.Log($"Seek enemy {storeValue.Value != null}");
            // The timeout is tested before searching, so no search runs once time is up.
            if (startTime + waitDuration < Time.time)
            {
                return TaskStatus.Success;
            }

            FindTarget();

            if (storeValue.Value != null)
            {
                return TaskStatus.Success;
            }
            
            return TaskStatus.Running;
        }

        public override void OnPause(bool paused)
        {
            if (paused)
            {
                pauseTime = Time.time;
            }
            else
            {
                // For example, a 5 s limit started at 10 and paused from 12 to 15 moves startTime
                // to 13, leaving the remaining 3 s.
                startTime += Time.time - pauseTime;
            }
        }
    }
}
