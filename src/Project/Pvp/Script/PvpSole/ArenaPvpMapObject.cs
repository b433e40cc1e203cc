/*
 * Plays a repeating wave across the grass bushes of the map, on clients only. Start gathers the
 * child bushes and sorts them by x. Update adds up time until waveBushTime is reached and then
 * starts DoWaveBushes. DoWaveBushes steps across the map width one unit at a time, triggers the
 * bushes in each column and waits waveBushDelay ms before the next. Only one wave runs at a time,
 * and OnDestroy cancels a wave that is still running.
 */
using System.Threading;
using ArenaMode.CoreGameplay;
using Cysharp.Threading.Tasks;
using FishNet;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    public class ArenaPvpMapObject : MapObjectController {
        [SerializeField] private int waveBushDelay = 200;
        [SerializeField] private float waveBushTime = 5;
        
        private GrassBushProp[] bushProps;
        [SerializeField] private float currentWaveBushTime;
        private CancellationTokenSource waveBushSource;
        
        private void Start() {
            bushProps = gameObject.GetComponentsInChildren<GrassBushProp>();
            // Exchange sort that orders the bushes by ascending x, so the array follows the
            // direction of the wave.
            for (int i = 0; i < bushProps.Length - 1; ++i) {
                for (int j = i + 1; j < bushProps.Length; ++j) {
                    if (bushProps[i].transform.position.x <= bushProps[j].transform.position.x) continue;
                    (bushProps[i], bushProps[j]) = (bushProps[j], bushProps[i]);
                }
            }
        }
        
        private void Update() {
            if (!InstanceFinder.IsClient) return;
            currentWaveBushTime = Mathf.Min(currentWaveBushTime + Time.deltaTime, waveBushTime);
            // Because of the Mathf.Min clamp above, the timer reaches waveBushTime exactly, so
            // this equality check does fire.
            if (currentWaveBushTime != waveBushTime) return;
            
            currentWaveBushTime = 0;
            DoWaveBushes();
        }

        /// <summary>
        /// A non-null waveBushSource means a wave is running, so a new request is skipped. On
        /// cancellation the Delay throws, the empty catch swallows it, and the source is not reset.
        /// </summary>
        private async void DoWaveBushes() {
            try {
                if (waveBushSource != null) {
                    return;
                }
                waveBushSource = new CancellationTokenSource();
                for (var x = -Const.ARENA_SOLE_PVP_MAP_SIZE.x / 2; x < Const.ARENA_SOLE_PVP_MAP_SIZE.x / 2; ++x) {
                    foreach (var bush in bushProps) {
                        // Only bushes whose x equals the current loop value exactly will wave. For
                        // a map width of 20, x runs from -10 to 9, which is 20 columns, or about 4
                        // s at a 200 ms delay.
                        if (bush.transform.position.x == x) {
                            bush.TriggerWave();
                        }
                    }
                    await UniTask.Delay(waveBushDelay, cancellationToken: waveBushSource.Token);
                }

                waveBushSource = null;
            } catch {
            }
        }

        private void OnDestroy() {
            waveBushSource?.Cancel();
        }
    }
}
