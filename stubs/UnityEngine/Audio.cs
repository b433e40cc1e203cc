// Stand-in for UnityEngine (Unity engine): AudioClip and AudioSource (track what would play).
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip playingClip { get; private set; }

        public void PlayOneShot(AudioClip clip) { if (clip != null && isActiveAndEnabled) playingClip = clip; }
        public void Stop() => playingClip = null;
    }
}
