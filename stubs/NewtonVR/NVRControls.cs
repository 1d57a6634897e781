// Stand-in for NewtonVR's physical button and lever (plus the game's global NVRConstrainedItem): state only, the
// pushed/engaged flags ButtonLeverEngagedResult reads.
using UnityEngine;

namespace NewtonVR
{
    public class NVRButton : MonoBehaviour
    {
        public bool ButtonIsPushed;
    }

    public class NVRLever : NVRInteractableItem
    {
        public bool LeverEngaged;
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
