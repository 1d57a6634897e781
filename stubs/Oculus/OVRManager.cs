// Stand-in for the Oculus Integration's OVRManager: no headset; the host can simulate putting it on or taking it off.
using System;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    public static event Action HMDMounted;
    public static event Action HMDUnmounted;

    static OVRManager current;

    static OVRManager()
    {
        EngineLoop.Resetting += () =>
        {
            HMDMounted = null;
            HMDUnmounted = null;
            current = null;
        };
    }

    public static OVRManager instance
    {
        // Unlike the real OVRManager, whose instance stays null until one exists in the scene,
        // this getter creates one on first use.
        get
        {
            if (current == null)
                current = new GameObject("OVRManager").AddComponent<OVRManager>();
            return current;
        }
    }

    public bool isUserPresent { get; set; } = true;

    void Awake()
    {
        current = this;
    }

    public static void SimulateUnmount()
    {
        instance.isUserPresent = false;
        HMDUnmounted?.Invoke();
    }

    public static void SimulateMount()
    {
        instance.isUserPresent = true;
        HMDMounted?.Invoke();
    }
}
