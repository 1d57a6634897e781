// Stand-in for the LIV mixed-reality SDK (LIV.SDK.Unity): no capture; the components only hold their settings.
using UnityEngine;

namespace LIV.SDK.Unity
{
    public class LIV : MonoBehaviour
    {
        public int SpectatorLayerMask = -1;
    }

    public class MixedRealityRender : MonoBehaviour
    {
        public enum Render { None, Near, Far }

        public Render RenderingPhase { get; set; }
    }
}
