/*
 * A behaviour tree action that sets the shared storeResult flag to true and clears it once a
 * cooldown has elapsed. OnStart picks the duration, either the fixed cooldownTime or a random
 * value between the min and max. OnUpdate raises the flag, starts the delay without awaiting it,
 * and returns Success at once, so the tree moves on while the flag stays true.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Cysharp.Threading.Tasks;


namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotActionTimeCooldown : ArenaBaseBotAction
    {
        public SharedFloat cooldownTime;
        public SharedBool storeResult;

        public SharedBool randomCooldownTime = false;
        public SharedFloat randomCooldownTimeMin = 1f;
        public SharedFloat randomCooldownTimeMax = 1f;

        private float cooldownDuration;


        public override void OnStart()
        {
            base.OnStart();
            
            if (this.randomCooldownTime.Value)
            {
                // Float Random.Range includes both ends, so with the default min and max of 1 the
                // duration is exactly 1 second.
                this.cooldownDuration = Random.Range(this.randomCooldownTimeMin.Value, this.randomCooldownTimeMax.Value);
                return;
            }
            
            this.cooldownDuration = cooldownTime.Value;
        }


        public override TaskStatus OnUpdate()
        {
            this.storeResult.Value = true;
            DoWait();
            
            return TaskStatus.Success;
        }

        private async void DoWait()
        {
            // Seconds are converted to milliseconds and truncated, so 1.25 s becomes 1250 ms.
            await UniTask.Delay((int)(this.cooldownDuration * 1000f));
            this.storeResult.Value = false;
        }
    }
}
