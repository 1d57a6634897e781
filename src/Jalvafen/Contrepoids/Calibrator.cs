using System;
using UnityEngine;

namespace Jalvafen.Contrepoids
{
    // Sits on the player rig and moves the rig's child that carries ChildToAlign (the tracking space that holds the
    // tracked head), so the head ends up at the desired height, facing a given way and centred on the rig. Offset and
    // Rotation are that child's local pose; setting them (e.g. from the saved options) applies it.
    public abstract class Calibrator : MonoBehaviour
    {
        [SerializeField]
        float desiredHeight = 1.7f;

        Vector3 offset;
        Quaternion rotation = Quaternion.identity;

        protected abstract Transform ChildToAlign { get; }

        public Vector3 Offset
        {
            get { return offset; }
            set { offset = value; Apply(); }
        }

        public Quaternion Rotation
        {
            get { return rotation; }
            set { rotation = value; Apply(); }
        }

        protected virtual void Start()
        {
            Transform space = Space();
            if (space != null)
            {
                offset = space.localPosition;
                rotation = space.localRotation;
            }
        }

        public void ApplyDesiredHeight()
        {
            Transform head = ChildToAlign;
            if (head == null)
                return;
            Vector3 local = transform.InverseTransformPoint(head.position);
            Offset = offset + Vector3.up * (desiredHeight - local.y);
        }

        public void AlignHeadWith(Vector3 forward)
        {
            Transform head = ChildToAlign;
            if (head == null)
                return;
            float turn = Yaw(forward) - Yaw(head.forward);
            rotation = Quaternion.Euler(0f, turn, 0f) * rotation;
            Apply();
        }

        public void RecenterXZToThis()
        {
            Transform head = ChildToAlign;
            if (head == null)
                return;
            Vector3 local = transform.InverseTransformPoint(head.position);
            Offset = offset - new Vector3(local.x, 0f, local.z);
        }

        static float Yaw(Vector3 direction)
        {
            return (float)(Math.Atan2(direction.x, direction.z) * 180.0 / Math.PI);
        }

        // The direct child of this rig that holds ChildToAlign (or ChildToAlign itself).
        Transform Space()
        {
            Transform space = ChildToAlign;
            while (space != null && space.parent != transform)
                space = space.parent;
            return space;
        }

        void Apply()
        {
            Transform space = Space();
            if (space == null)
                return;
            space.localPosition = offset;
            space.localRotation = rotation;
        }
    }
}
