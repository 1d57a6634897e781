// Stand-in for the game's customised NewtonVR hand (no VR runtime): the host feeds buttons/axes with SetButton/SetAxis
// and moves the transform; the hand finds what it hovers from collider bounds, grabs with the grip (or Grab/Release),
// carries the held item and measures its own velocity.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewtonVR
{
    public class NVRHand : MonoBehaviour
    {
        public bool IsLeft;
        public NVRButtons HoldButton = NVRButtons.Grip;
        public NVRButtons SecondaryButton = NVRButtons.Touchpad;
        public float HoverRadius = 0.15f;
        public bool GrabWithGrip = true;

        public NVRInteractable CurrentlyInteracting;
        public Dictionary<NVRInteractable, Dictionary<Collider, float>> CurrentlyHoveringOver;
        public Dictionary<NVRButtons, NVRButtonInputs> Inputs;
        public NVRInputDevice InputDevice;
        public NVRPhysicalController PhysicalController;
        public GripState CurrentHandState;
        public Vector3 Velocity;

        public bool IsInteracting => CurrentlyInteracting != null;
        public bool IsAiming { get; private set; }

        public bool HoldButtonDown => Inputs[HoldButton].PressDown;
        public bool HoldButtonUp => Inputs[HoldButton].PressUp;
        public bool HoldButtonPressed => Inputs[HoldButton].IsPressed;
        public float HoldButtonAxis => Inputs[HoldButton].SingleAxis;
        public bool SecondaryButtonDown => Inputs[SecondaryButton].PressDown;
        public bool SecondaryButtonPressed => Inputs[SecondaryButton].IsPressed;
        public Vector2 SecondaryButtonAxis => Inputs[SecondaryButton].Axis;

        Dictionary<NVRButtons, bool> nextPressed;
        Dictionary<NVRButtons, Vector2> nextAxis;
        readonly Dictionary<NVRInteractable, float> hoverDistance = new Dictionary<NVRInteractable, float>();
        Vector3 lastPosition;
        bool hasLastPosition;

        void Awake()
        {
            Setup();
        }

        void Setup()
        {
            Inputs = new Dictionary<NVRButtons, NVRButtonInputs>();
            foreach (NVRButtons b in Enum.GetValues(typeof(NVRButtons)))
                Inputs[b] = new NVRButtonInputs();
            Inputs[NVRButtons.Axis0] = Inputs[NVRButtons.Touchpad];
            Inputs[NVRButtons.Axis1] = Inputs[NVRButtons.Trigger];
            CurrentlyHoveringOver = new Dictionary<NVRInteractable, Dictionary<Collider, float>>();
            InputDevice = new NVRInputDevice(this);
            // In this stub the physical controller only records that it is on, while NewtonVR's On
            // builds the hand's physical colliders.
            PhysicalController = new NVRPhysicalController();
            PhysicalController.On();
            nextPressed = new Dictionary<NVRButtons, bool>();
            nextAxis = new Dictionary<NVRButtons, Vector2>();
            hasLastPosition = false;
        }

        void OnEnable()
        {
            EngineLoop.PreUpdate += BeginFrame;
        }

        void OnDisable()
        {
            EngineLoop.PreUpdate -= BeginFrame;
        }

        static NVRButtons Canonical(NVRButtons b)
        {
            return b == NVRButtons.Axis0 ? NVRButtons.Touchpad : b == NVRButtons.Axis1 ? NVRButtons.Trigger : b;
        }

        // Host hook: the button's state from the next frame on (PressDown/PressUp last exactly one frame).
        public void SetButton(NVRButtons button, bool pressed)
        {
            if (Inputs == null)
                Setup();
            nextPressed[Canonical(button)] = pressed;
        }

        // Host hook: a touchpad/stick position (Vector2.zero = thumb lifted) from the next frame on.
        public void SetAxis(NVRButtons button, Vector2 axis)
        {
            if (Inputs == null)
                Setup();
            nextAxis[Canonical(button)] = axis;
        }

        // Host hook: what a real grab does.
        public void Grab(NVRInteractable item)
        {
            BeginInteraction(item);
        }

        // Host hook: let go of whatever the hand holds.
        public void Release()
        {
            EndInteraction(null);
        }

        void BeginFrame(float dt)
        {
            if (this == null)
            {
                EngineLoop.PreUpdate -= BeginFrame;
                return;
            }
            foreach (NVRButtons b in Enum.GetValues(typeof(NVRButtons)))
            {
                if (b == NVRButtons.Axis0 || b == NVRButtons.Axis1)
                    continue;
                NVRButtonInputs input = Inputs[b];
                bool now = nextPressed.TryGetValue(b, out bool p) && p;
                input.PressDown = now && !input.IsPressed;
                input.PressUp = !now && input.IsPressed;
                input.IsPressed = now;
                if (nextAxis.TryGetValue(b, out Vector2 axis))
                {
                    input.Axis = axis;
                    input.SingleAxis = axis.x;
                }
                else
                {
                    input.SingleAxis = now ? 1f : 0f;
                }
                input.IsTouched = now || input.Axis != Vector2.zero;
            }

            Vector3 position = transform.position;
            Velocity = hasLastPosition && dt > 0f ? (position - lastPosition) / dt : Vector3.zero;
            lastPosition = position;
            hasLastPosition = true;

            if (CurrentlyInteracting == null)
                CurrentlyInteracting = null; // drops a destroyed item

            else if (CurrentlyInteracting is NVRInteractableItem item)
                item.FollowHand(this);
            RefreshState();
        }

        void Update()
        {
            RefreshHovering();
            if (GrabWithGrip)
            {
                if (HoldButtonUp && IsInteracting)
                    EndInteraction(null);
                else if (HoldButtonDown && !IsInteracting)
                {
                    NVRInteractable closest = null;
                    float best = float.MaxValue;
                    foreach (var pair in hoverDistance)
                        if (pair.Key != null && pair.Value < best)
                        {
                            best = pair.Value;
                            closest = pair.Key;
                        }
                    if (closest != null)
                        BeginInteraction(closest);
                }
            }
            RefreshState();
        }

        /// <summary>
        /// Finds hovered interactables by the distance from the hand's position to each registered
        /// collider's bounds, up to HoverRadius, where NewtonVR's hand uses trigger contacts on its
        /// own colliders.
        /// </summary>
        void RefreshHovering()
        {
            Vector3 p = transform.position;
            float time = Time.time;
            hoverDistance.Clear();
            foreach (var pair in NVRInteractables.Snapshot())
            {
                NVRInteractable item = pair.Key;
                if (item == null || !item.isActiveAndEnabled)
                    continue;
                Dictionary<Collider, float> touched = null;
                foreach (Collider c in pair.Value)
                {
                    if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
                        continue;
                    float d = DistanceTo(c.bounds, p);
                    if (d > HoverRadius)
                        continue;
                    if (touched == null)
                        touched = new Dictionary<Collider, float>();
                    touched[c] = time;
                    if (!hoverDistance.TryGetValue(item, out float old) || d < old)
                        hoverDistance[item] = d;
                }
                if (touched != null)
                    CurrentlyHoveringOver[item] = touched;
            }
            var gone = new List<NVRInteractable>();
            foreach (NVRInteractable item in CurrentlyHoveringOver.Keys)
                if (!hoverDistance.ContainsKey(item))
                    gone.Add(item);
            foreach (NVRInteractable item in gone)
                CurrentlyHoveringOver.Remove(item);
            foreach (NVRInteractable item in new List<NVRInteractable>(hoverDistance.Keys))
                if (item != null)
                    item.HoveringUpdate(this, time);
        }

        static float DistanceTo(Bounds b, Vector3 p)
        {
            Vector3 c = b.center, e = b.extents;
            float dx = Math.Max(0f, Math.Abs(p.x - c.x) - e.x);
            float dy = Math.Max(0f, Math.Abs(p.y - c.y) - e.y);
            float dz = Math.Max(0f, Math.Abs(p.z - c.z) - e.z);
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        void RefreshState()
        {
            CurrentHandState = IsInteracting ? GripState.Interacting
                : Inputs[HoldButton].IsPressed ? GripState.GripDown : GripState.Idle;
        }

        public void BeginInteraction(NVRInteractable item)
        {
            if (item == null)
                return;
            if (CurrentlyInteracting != null && CurrentlyInteracting != item)
                EndInteraction(null);
            if (item.AttachedHand != null && item.AttachedHand != this)
                item.AttachedHand.EndInteraction(item);
            CurrentlyInteracting = item;
            item.BeginInteraction(this);
            RefreshState();
        }

        public void EndInteraction(NVRInteractable item)
        {
            NVRInteractable current = item ?? CurrentlyInteracting;
            if (item == null || item == CurrentlyInteracting)
                ForgetInteraction(CurrentlyInteracting);
            if (current != null && current.AttachedHand == this)
                current.EndInteraction(this);
        }

        internal void ForgetInteraction(NVRInteractable item)
        {
            if (CurrentlyInteracting == item || CurrentlyInteracting == null)
            {
                CurrentlyInteracting = null;
                IsAiming = false;
                if (Inputs != null)
                    RefreshState();
            }
        }

        public void showAim()
        {
            IsAiming = true;
        }

        public void ShowHint(string text, HintAnim anim)
        {
            if (HintManager.One != null)
                HintManager.One.ShowHint(this, text, anim, false);
        }

        // Fork helper: tells the game's GameSystemScript which hand is which.
        public void getHandReference()
        {
            GameSystemScript game = GameSystemScript.Instance;
            if (game == null)
                return;
            if (IsLeft)
                game.leftHand = this;
            else
                game.rightHand = this;
        }
    }
}
