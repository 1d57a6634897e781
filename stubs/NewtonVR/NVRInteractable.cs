// Stand-in for the game's customised NewtonVR interactable base: attach/detach bookkeeping and hovering.
using UnityEngine;

namespace NewtonVR
{
    /// <summary>
    /// Unlike NewtonVR's base, Update does nothing here.
    /// </summary>
    public abstract class NVRInteractable : MonoBehaviour
    {
        public Rigidbody Rigidbody;
        public bool CanAttach = true;
        public bool DisableKinematicOnAttach = true;
        public bool EnableKinematicOnDetach = false;
        public bool EnableGravityOnDetach = true;
        public Collider[] Colliders;
        public NVRHand AttachedHand;
        public NVRHand HoveringHand;
        public bool IsInit;

        public bool IsAttached => AttachedHand != null;

        protected virtual void Awake()
        {
            if (!IsInit)
            {
                if (Rigidbody == null)
                    Rigidbody = GetComponent<Rigidbody>();
                IsInit = true;
            }
        }

        protected virtual void Start()
        {
            UpdateColliders();
        }

        protected virtual void OnEnable()
        {
            if (Colliders != null)
                NVRInteractables.Register(this, Colliders);
        }

        protected virtual void OnDisable()
        {
            if (IsAttached)
                EndInteraction();
            NVRPlayer.DeregisterInteractable(this, true);
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
            NVRPlayer.DeregisterInteractable(this, false);
            NVRInteractables.Deregister(this);
        }

        public virtual void UpdateColliders()
        {
            Colliders = GetComponentsInChildren<Collider>();
            NVRInteractables.Register(this, Colliders);
        }

        public virtual void HoveringUpdate(NVRHand hand, float forTime)
        {
            HoveringHand = hand;
        }

        // Called by NVRHand.BeginInteraction.
        public virtual void BeginInteraction(NVRHand hand)
        {
            AttachedHand = hand;
            if (CanAttach && DisableKinematicOnAttach && Rigidbody != null)
                Rigidbody.isKinematic = false;
        }

        /// <summary>
        /// Release copies only the hand's current velocity, whereas NewtonVR's grabbable item sets
        /// its throw from the mean of its recent velocity history.
        /// </summary>
        public virtual void EndInteraction(NVRHand hand)
        {
            if (AttachedHand == null)
                return;
            NVRHand from = AttachedHand;
            AttachedHand = null;
            from.ForgetInteraction(this);
            if (CanAttach && Rigidbody != null)
            {
                if (EnableKinematicOnDetach)
                    Rigidbody.isKinematic = true;
                if (EnableGravityOnDetach)
                    Rigidbody.useGravity = true;
                if (!Rigidbody.isKinematic)
                    Rigidbody.velocity = from.Velocity;
            }
        }

        public void EndInteraction()
        {
            EndInteraction(AttachedHand);
        }
    }
}
