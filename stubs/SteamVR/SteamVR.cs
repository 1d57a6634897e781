// Stand-in for the SteamVR plug-in types that the two copied SteamVR sample scripts use: no tracking, no camera.
using UnityEngine;

namespace Valve.VR
{
    public struct VRTextureBounds_t
    {
        public float uMin;
        public float vMin;
        public float uMax;
        public float vMax;
    }
}

public class SteamVR_Controller
{
    public class ButtonMask
    {
        public const ulong Trigger = 1ul << 33;
    }

    public class Device
    {
        public Vector3 velocity => Vector3.zero;
        public Vector3 angularVelocity => Vector3.zero;

        public bool GetTouchDown(ulong buttonMask)
        {
            return false;
        }

        public bool GetTouchUp(ulong buttonMask)
        {
            return false;
        }
    }

    /// <summary>
    /// Ignores the index and returns a new Device on each call; the real plug-in keeps one Device
    /// per tracked index.
    /// </summary>
    public static Device Input(int deviceIndex)
    {
        return new Device();
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public int index = -1;
    public Transform origin;
}

public class SteamVR_Utils
{
    public struct RigidTransform
    {
        public Vector3 pos;
        public Quaternion rot;
    }
}

public class SteamVR_TrackedCamera
{
    public class VideoStreamTexture
    {
        public bool hasCamera => false;
        public bool hasTracking => false;
        public Texture2D texture => null;
        public Valve.VR.VRTextureBounds_t frameBounds => default;
        public SteamVR_Utils.RigidTransform transform => new SteamVR_Utils.RigidTransform { rot = Quaternion.identity };

        public ulong Acquire()
        {
            return 0;
        }

        public ulong Release()
        {
            return 0;
        }
    }

    static readonly VideoStreamTexture source = new VideoStreamTexture();

    public static VideoStreamTexture Source(bool undistorted)
    {
        return source;
    }
}
