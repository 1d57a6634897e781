// Stand-in for UnityEngine.UI graphics (no Unity here): Graphic/Image/RawImage/Text keep the values set on them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>
        /// Setting color only stores it here, while Unity's Graphic also marks itself dirty so it
        /// is redrawn.
        /// </summary>
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value;
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }
}
