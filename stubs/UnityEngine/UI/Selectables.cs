// Stand-in for UnityEngine.UI controls (no Unity here): Button/Slider/Scrollbar/ScrollRect with real values and events;
// a ScrollRect's bar moves its content.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
        };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_Value;

        /// <summary>
        /// Changing minValue or maxValue leaves value untouched here, whereas Unity's Slider
        /// re-clamps the current value when either bound changes, which can fire onValueChanged.
        /// </summary>
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float v = Math.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
                if (wholeNumbers) v = (float)Math.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        private float m_Size = 0.2f;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        public float size
        {
            get => m_Size;
            set => m_Size = Math.Clamp(value, 0f, 1f);
        }

        public float value
        {
            get => m_Value;
            set
            {
                float v = Math.Clamp(value, 0f, 1f);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private float m_VerticalPosition = 1f;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public Scrollbar verticalScrollbar { get; set; }

        public float verticalNormalizedPosition
        {
            get => verticalScrollbar != null ? verticalScrollbar.value : m_VerticalPosition;
            // Without a verticalScrollbar, the value is only stored and content stays where it is.
            // Unity's ScrollRect instead works the position out from the content and viewport
            // bounds, and setting it moves content.
            set
            {
                m_VerticalPosition = Math.Clamp(value, 0f, 1f);
                if (verticalScrollbar != null) verticalScrollbar.value = value;
            }
        }

        // As Unity's: the bar's value places the content, 1 its top in view, 0 its bottom.
        private void OnEnable() { if (verticalScrollbar != null) verticalScrollbar.onValueChanged.AddListener(SetContentPosition); }
        private void OnDisable() { if (verticalScrollbar != null) verticalScrollbar.onValueChanged.RemoveListener(SetContentPosition); }

        private void SetContentPosition(float value)
        {
            if (content == null) return;
            float hidden = Math.Max(0f, content.rect.height - (viewport != null ? viewport : (RectTransform)transform).rect.height);
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - value) * hidden);
        }
    }
}
