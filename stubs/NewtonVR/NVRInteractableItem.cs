// Stand-in for the game's customised NewtonVR grabbable item: while attached it follows its hand rigidly
// (the pose it had relative to the hand at grab time) at the hand's velocity; adds the fork's hint, Secondary and OnHovering members
// and NewtonVR's OnBeginInteraction.
using UnityEngine;
using UnityEngine.Events;

namespace NewtonVR
{
    public class NVRInteractableItem : NVRInteractable
    {
        public string HintTxt;
        public HintAnim anim;
        public bool Secondary;
        public UnityEvent OnHovering = new UnityEvent();
        public UnityEvent OnBeginInteraction = new UnityEvent();
        public string TutorialLoaderHint;

        Vector3 offsetInHand;
        Quaternion rotationInHand = Quaternion.identity;

        protected override void Awake()
        {
            base.Awake();
            if (OnHovering == null)
                OnHovering = new UnityEvent();
        }

        public override void HoveringUpdate(NVRHand hand, float forTime)
        {
            base.HoveringUpdate(hand, forTime);
            OnHovering?.Invoke();
        }

        public override void BeginInteraction(NVRHand hand)
        {
            base.BeginInteraction(hand);
            Quaternion inverse = Quaternion.Inverse(hand.transform.rotation);
            offsetInHand = inverse * (transform.position - hand.transform.position);
            rotationInHand = inverse * transform.rotation;
            OnBeginInteraction?.Invoke();
        }

        // Called by the holding hand at the start of each frame.
        internal void FollowHand(NVRHand hand)
        {
            if (!CanAttach)
                return;
            Transform h = hand.transform;
            transform.position = h.position + h.rotation * offsetInHand;
            transform.rotation = h.rotation * rotationInHand;
            if (Rigidbody != null && !Rigidbody.isKinematic)
            {
                Rigidbody.velocity = hand.Velocity;
                Rigidbody.heldFrame = Time.frameCount;
                Rigidbody.angularVelocity = Vector3.zero;
            }
        }

        public void setTutorialLoaderHint(string tutorial)
        {
            TutorialLoaderHint = tutorial;
        }
    }
}
