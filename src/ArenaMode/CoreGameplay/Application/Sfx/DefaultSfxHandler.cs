/*
 * Plays a one-shot audio clip loaded from the sfx data's path. It then destroys its own GameObject
 * once the data's lifetime reaches zero, counted down in milliseconds from Unity's per-frame
 * Update. Only Play starts the countdown; InitializeSfx records the data and lifetime but leaves
 * the handler idle.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class DefaultSfxHandler : MonoBehaviour, IArenaSfxHandler
    {
        [SerializeField] AudioSource audioSource;

        protected bool isPlayed;
        public int CurrentLifeTime { get; protected set; }

        public IArenaSfxData SfxData { get; protected set; }

        private void Update()
        {
            Refresh(Time.deltaTime);
        }

        public void InitializeSfx(IArenaSfxData sfxData)
        {
            SfxData = sfxData;
            CurrentLifeTime = sfxData.LifeTime;
        }

        public void Play(IArenaSfxData sfxData, IArenaEntity attachEntity)
        {
            SfxData = sfxData;
            CurrentLifeTime = sfxData.LifeTime;
            isPlayed = true;
            DoPlaySfx(sfxData.Path);
        }

        public void Stop()
        {
            isPlayed = false;
            audioSource.Stop();
            Destroy(gameObject);
        }

        /// <summary>
        /// Play returns before the clip has loaded. A load or playback exception is logged rather
        /// than thrown.
        /// </summary>
        async void DoPlaySfx(string path)
        {
            try
            {
                var clip =  await ResourceLoader.LoadAudioClip(path);
                audioSource.PlayOneShot(clip);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }            
        }

        public void Refresh(float delta)
        {
            if (!isPlayed)
            {
                return;
            }
            // Delta is in seconds and lifetime is in milliseconds, so 1500 minus a 0.016 s frame
            // leaves 1484. The clamp stops at zero, and Stop clears isPlayed, so later refreshes
            // return early.
            CurrentLifeTime = (int)Mathf.Max(0, CurrentLifeTime - (delta * 1000));
            if (CurrentLifeTime == 0)
            {
                Stop();
            }
        }

        public void FixedRefresh(float fixedDelta)
        {

        }

        public void LateRefresh(float lateDelta)
        {
           
        }
    }
}
