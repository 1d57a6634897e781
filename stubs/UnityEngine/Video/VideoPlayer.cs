// Stand-in for UnityEngine.Video (no Unity here): no decoding; a playing player advances time/frame each frame.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public sealed class VideoClip : Object
    {
    }

    public sealed class VideoPlayer : Behaviour
    {
        /// <summary>
        /// This rate is fixed for every source, while Unity reads frameRate from the loaded video.
        /// </summary>
        public const double frameRate = 30.0;

        private long m_Frame;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool skipOnDrop { get; set; } = true;
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        public double time { get; set; }

        public long frame
        {
            get => m_Frame;
            set { m_Frame = value; time = value / frameRate; }
        }

        /// <summary>
        /// Sets isPrepared at once, whereas Unity prepares the source asynchronously before it
        /// turns true.
        /// </summary>
        public void Play()
        {
            isPrepared = true;
            isPlaying = true;
        }

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            frame = 0;
        }

        private void OnEnable()
        {
            if (playOnAwake && (!string.IsNullOrEmpty(url) || clip != null)) Play();
        }

        private void OnDisable() => Stop();

        private void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            m_Frame = System.Math.Max(m_Frame + 1, (long)(time * frameRate));
        }
    }
}
