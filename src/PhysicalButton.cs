/*
 * A VR push button built on a NewtonVR interactable, whose child Rigidbody is the moving part.
 * Each physics step, UpdatePosition pulls the part toward its resting world position at a speed
 * proportional to the offset and lets it move only along local z, within MaxDistance. CheckPress
 * fires OnPress once when the z offset reaches DistanceToPress in either direction, and rearms
 * when the part comes back inside. Awake records the resting pose; initPosition restores it one
 * frame after Start and on each re-enable. FixedUpdate does nothing until movablePart is set.
 */
using NewtonVR;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PhysicalButton : NVRInteractable {
    public float MaxDistance;
    public float DistanceToPress;
    public bool inversePressDir;
    public UnityEvent OnPress;

    /// <summary>
    /// Spring gain: at 20, an offset of 0.01 gives a return velocity of 0.2 units per second.
    /// </summary>
    public float recoverSpeed = 20;

    private Rigidbody rb;
    private Transform movablePart;
    private Vector3 localOrigin;
    private Vector3 origin;
    private Vector3 constainedPosition;
    private Quaternion constainedRotation;
    private bool pressed;
    private Vector3 BaseLocalPosition;
    private Vector3 BaseLocalRotation;
    /// <summary>
    /// Starts true, so the first OnEnable, which runs before Start, skips the reset and LateStart
    /// does it. OnDisable clears it so later enables re-initialise.
    /// </summary>
    private bool ButtonInit = true;
    public UnityEvent OnHovering;


    /// <summary>
    /// Records the resting local pose before anything moves, and turns off attaching and the
    /// kinematic and gravity switches, so hands push the button rather than grab it.
    /// </summary>
    protected override void Awake() {
        rb = GetComponentInChildren<Rigidbody>();
        BaseLocalPosition = rb.transform.localPosition;
        BaseLocalRotation = rb.transform.localEulerAngles;

        CanAttach = false;
        DisableKinematicOnAttach = false;
        EnableKinematicOnDetach = false;
        EnableGravityOnDetach = false;

        Rigidbody = rb;
        IsInit = true;
    }

    protected override void Start() {
        base.Start();
        StartCoroutine(LateStart());
    }

    protected override void OnEnable() {
        base.OnEnable();
        if (!ButtonInit) {
            initPosition();
        }
    }

    protected override void OnDisable() {
        base.OnDisable();
        ButtonInit = false;
    }

    private IEnumerator LateStart() {
        yield return 0;
        initPosition();
    }

    public override void BeginInteraction(NVRHand hand) {
        base.BeginInteraction(hand);
        // Jumps the part MaxDistance along this object's forward axis, in world space, then ends
        // the interaction at once. CheckPress then sees the jump as a local-z offset on the next
        // physics step.
        movablePart.transform.position -= this.transform.forward * (inversePressDir ? -1 : 1) * MaxDistance;
        EndInteraction();
    }

    public override void HoveringUpdate(NVRHand hand, float forTime) {
        base.HoveringUpdate(hand, forTime);
        if (OnHovering != null)
            OnHovering.Invoke();
    }

    /// <summary>
    /// Re-fetches the Rigidbody and resets both transform and body to the base pose. origin is the
    /// world-space spring target; constainedPosition and constainedRotation are the last accepted
    /// pose.
    /// </summary>
    private void initPosition() {
        rb = GetComponentInChildren<Rigidbody>();
        movablePart = rb.transform;
        movablePart.transform.localPosition = BaseLocalPosition;
        movablePart.transform.localEulerAngles = BaseLocalRotation;

        rb.position = movablePart.position;
        rb.rotation = movablePart.rotation;
        localOrigin = BaseLocalPosition;
        origin = movablePart.position;
        constainedPosition = BaseLocalPosition;
        constainedRotation = movablePart.localRotation;
        ButtonInit = true;
    }

    private void FixedUpdate() {
        if (ButtonInit && movablePart != null) {
            CheckPress();
            UpdatePosition();
        }
    }

    private void CheckPress() {
        // Edge-triggered: pressed stays true while the part is past the threshold, so OnPress
        // fires once per excursion.
        if (movablePart.localPosition.z >= localOrigin.z + DistanceToPress || movablePart.localPosition.z <= localOrigin.z - DistanceToPress) {
            if (!pressed) {
                OnPress.Invoke();
                pressed = true;
            }
        } else {
            pressed = false;
        }
    }

    private void UpdatePosition() {
        Vector3 velocity = (origin - movablePart.position) * recoverSpeed;
        rb.velocity = velocity;

        // Past MaxDistance, the part snaps back to the last accepted pose. Otherwise only the new
        // z is kept, with x, y and rotation reset. Example: with MaxDistance 0.02, z 0.015 is
        // kept, while z 0.025 reverts to the previous z.
        if (movablePart.localPosition.z > localOrigin.z + MaxDistance || movablePart.localPosition.z < localOrigin.z - MaxDistance) {
            movablePart.localPosition = constainedPosition;
            movablePart.localRotation = constainedRotation;
        } else {
            constainedPosition.z = movablePart.localPosition.z;
            movablePart.localPosition = constainedPosition;
            movablePart.localRotation = constainedRotation;
        }
    }
}
