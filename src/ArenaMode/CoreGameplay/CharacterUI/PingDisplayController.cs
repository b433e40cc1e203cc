/*
 * Shows network ping in a TMP text, refreshed at most every updateTickTime seconds. It reads the
 * round-trip time from FishNet's TimeManager. The TimeManager is looked up through InstanceFinder
 * and cached.
 */
using FishNet;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Managing.Timing;
using TMPro;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class PingDisplayController : MonoBehaviour
    {
        /// <summary>
        /// When true, two tick intervals are taken off the round-trip time before display.
        /// </summary>
        [SerializeField] private bool hideTickRate = true;
        [SerializeField] private TMP_Text textPing;
        [SerializeField] private float updateTickTime = 0.5f;
        private FishNet.Managing.Timing.TimeManager timeManager;
        /// <summary>
        /// Seconds left until the next refresh; it starts at 0, so the first frame refreshes at
        /// once.
        /// </summary>
        private float updateTick = 0;

        public TimeManager TimeManager
        {
            get
            {
                if (timeManager == null)
                {
                    timeManager = InstanceFinder.TimeManager;
                }

                return timeManager;
            }
        }

        private void Update()
        {
            // Counts down by frame time and clamps at 0. The text is rebuilt only on the frame the
            // countdown reaches 0, and the countdown is then reset.
            updateTick = Mathf.Max(0, updateTick - Time.deltaTime);
            if(updateTick != 0){return;}
            updateTick = updateTickTime;
            
            if (TimeManager == null)
            {
                // With no TimeManager yet, shows "0 ms" and retries after the next interval.
                textPing.text = "0 ms";
                return;
            }

            long pingFullTime = TimeManager.RoundTripTime;
            long pingIncludeTick = 0;
            if (hideTickRate)
            {
                // TickDelta * 2000 is two tick intervals in milliseconds. For example, a TickDelta
                // of 0.02 gives 40.
                pingIncludeTick = (long)(TimeManager.TickDelta * 2000);
            }

            // Floors the result at 1 ms. A 55 ms round trip minus 40 shows "15 ms", and a 30 ms
            // round trip minus 40 shows "1 ms".
            pingFullTime = (long) Mathf.Max(1, pingFullTime - pingIncludeTick);
            textPing.text = $"{pingFullTime} ms";
        }
    }
}
