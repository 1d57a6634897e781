// Stand-in for UnityEngine.XR (no Unity here): the headset model is a settable string, empty by default.
namespace UnityEngine.XR
{
    public static class XRDevice
    {
        public static string model { get; set; } = "";
    }
}
