// Stand-in for UnityEngine's AudioClip and AudioSource (no Unity here): no sound; play state and values kept.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        float played;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// No sound plays, unlike Unity. Only the playing flag and the elapsed time change.
        /// </summary>
        public void Play() { isPlaying = true; played = 0f; }
        public void Stop() { isPlaying = false; }

        void Update()
        {
            if (!isPlaying || loop || clip == null || clip.length <= 0f) return;
            played += Time.deltaTime * System.Math.Abs(pitch);
            if (played >= clip.length) isPlaying = false;
        }
    }
}
