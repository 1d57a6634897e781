/*
 * Opens a trade on the TraderMaster found at enable time when a VR hand grabs this object or a
 * "Hand"-tagged collider touches it, unless a deal is running.
 */
using NewtonVR;
using Jalvafen;
using UnityEngine;

public class DealerHandTrigger : NVRInteractable
{
    private TraderMaster tablet;
    protected override void Start()
    {
        base.Start();
        DisableKinematicOnAttach = false;
        EnableKinematicOnDetach = false;
        EnableGravityOnDetach = false;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        tablet = FindObjectOfType<TraderMaster>();
    }

    public override void BeginInteraction(NVRHand hand)
    {
        base.BeginInteraction(hand);
        if (!tablet.tradeScript.isDealing)
            tablet.DealOpen();
        // Ends the grab immediately, so the hand never keeps hold.
        EndInteraction();
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Hand") && !tablet.tradeScript.isDealing)
        {
            tablet.DealOpen();
        }
    }
}
