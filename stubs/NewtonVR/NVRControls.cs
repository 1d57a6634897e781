// Stand-in for NewtonVR's physical button and lever (plus the game's global NVRConstrainedItem): state only,
// driven by the host through Push / SetValue.
using UnityEngine;

namespace NewtonVR
{
    public class NVRButton : MonoBehaviour
    {
        public bool ButtonIsPushed;
        public bool ButtonWasPushed;

        public void Push(bool down)
        {
            ButtonWasPushed = ButtonIsPushed;
            ButtonIsPushed = down;
        }
    }

    public class NVRLever : NVRInteractableItem
    {
        public bool LeverEngaged;
        public float CurrentValue;
        public float EngageThreshold = 0.9f;

        public void SetValue(float value)
        {
            CurrentValue = Mathf.Clamp01(value);
            LeverEngaged = CurrentValue >= EngageThreshold;
        }
    }
}

public class NVRConstrainedItem : NewtonVR.NVRInteractableItem
{
    public Vector3 JointPosition;
    public Quaternion JointRotation = Quaternion.identity;
    public Vector3 JointOffset;

    public void setJoint(Vector3 position, Quaternion rotation, Vector3 offset)
    {
        JointPosition = position;
        JointRotation = rotation;
        JointOffset = offset;
    }
}
