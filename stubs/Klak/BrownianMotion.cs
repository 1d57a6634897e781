// Stand-in for the game's copy of Klak.Motion.BrownianMotion (with its TargetObj/Initialize additions): keeps values, moves nothing.
using UnityEngine;

namespace Klak.Motion
{
    public class BrownianMotion : MonoBehaviour
    {
        public float rotationAmplitude { get; set; } = 10f;
        public float rotationFrequency { get; set; } = 0.2f;
        public Transform TargetObj;

        public void Initialize()
        {
        }
    }
}
