/*
 * Gives the base Calibrator a serialized child transform to align and, after the base Start, a
 * serialized offset.
 */
using Sirenix.OdinInspector;
using Jalvafen.Contrepoids;
using UnityEngine;

namespace Jalvafen.Contrepoids
{
    public class CalibratorPBvr : Calibrator
    {
        [SerializeField]
        private Transform childToAlignTransform;
        [SerializeField]
        private Vector3 offset;

        private void Start()
        {
            base.Start();
            Offset = offset;
        }

        protected override Transform ChildToAlign { get { return childToAlignTransform; } }
    }
}
