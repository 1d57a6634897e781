// Stand-in for UnityEngine's ParticleSystem (no Unity here): play state kept true between Play and Stop, main module values kept.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing, paused;
        Color startColorValue = Color.white;

        public bool isPlaying => playing && !paused;
        public bool isEmitting => playing && !paused;
        public float time { get; set; }

        public MainModule main => new MainModule(this);

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true; paused = false;
            if (withChildren) foreach (var ps in Children()) ps.Play(false);
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            // Stop clears the playing state at once. In Unity, Stop halts emission, but isPlaying
            // stays true until the live particles die.
            playing = false; paused = false;
            if (withChildren) foreach (var ps in Children()) ps.Stop(false);
        }

        public void Simulate(float t) { time += t; }

        ParticleSystem[] Children()
        {
            var all = GetComponentsInChildren<ParticleSystem>(true);
            return System.Array.FindAll(all, p => !ReferenceEquals(p, this));
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get => new MinMaxGradient(system.startColorValue);
                set => system.startColorValue = value.color;
            }
        }
    }
}
