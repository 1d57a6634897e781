// Stand-in for the game's customised NewtonVR fork: button enums and the per-button input state of a hand.
using UnityEngine;

namespace NewtonVR
{
    public enum NVRButtons
    {
        Touchpad, Trigger, Grip, ApplicationMenu, System, A, B, X, Y, Axis0, Axis1, Axis2, Axis3, Axis4
    }

    public enum NVRSDKIntegrations
    {
        None, FallbackNonVR, SteamVR, Oculus
    }

    public enum GripState
    {
        Idle, GripDown, Interacting
    }

    public class NVRButtonInputs
    {
        public bool PressDown { get; internal set; }
        public bool PressUp { get; internal set; }
        public bool IsPressed { get; internal set; }
        public bool IsTouched { get; internal set; }
        public Vector2 Axis { get; internal set; }
        public float SingleAxis { get; internal set; }
    }

    // Reads the hand's button state (the host sets it through NVRHand.SetButton/SetAxis).
    public class NVRInputDevice
    {
        readonly NVRHand hand;

        public NVRInputDevice(NVRHand hand)
        {
            this.hand = hand;
        }

        public bool GetPressDown(NVRButtons button) => hand.Inputs[button].PressDown;
        public bool GetTouch(NVRButtons button) => hand.Inputs[button].IsTouched;
        public Vector2 GetAxis2D(NVRButtons button) => hand.Inputs[button].Axis;

        /// <summary>
        /// Does nothing, so the controller never vibrates, whereas NewtonVR's input device sends
        /// the pulse to the controller.
        /// </summary>
        public void TriggerHapticPulse(int durationMicroSec, NVRButtons button)
        {
        }
    }

    public class NVRPhysicalController
    {
        public bool State { get; private set; }

        public void On()
        {
            State = true;
        }

        public void Off()
        {
            State = false;
        }
    }
}
