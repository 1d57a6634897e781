// Stand-in for the SoftMask UI component (SoftMasking): keeps its texture UV rect.
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking
{
    public class SoftMask : UIBehaviour
    {
        public Rect textureUVRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }
}
