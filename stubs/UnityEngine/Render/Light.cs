// Stand-in for UnityEngine's Light, Canvas and RenderSettings (no Unity here): plain values kept as set.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public static class RenderSettings
    {
        static bool fogOn;

        static RenderSettings() { EngineLoop.Resetting += () => fogOn = false; }

        public static bool fog { get => fogOn; set => fogOn = value; }
    }
}
