// Stand-in for Keijiro's Kino image effects (Contour, Fog): plain components that keep the values set on them.
using UnityEngine;

namespace Kino
{
    public class Contour : MonoBehaviour
    {
        public float fallOffDepth { get; set; } = 40f;
    }

    public class Fog : MonoBehaviour
    {
        public float startDistance { get; set; } = 1f;
    }
}
