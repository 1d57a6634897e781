// Stand-in for UnityEngine's Rect (no Unity here): 2D rectangle with x/y/width/height and edge properties.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        float m_x, m_y, m_w, m_h;

        public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }

        public float x { get => m_x; set => m_x = value; }
        public float y { get => m_y; set => m_y = value; }
        public float width { get => m_w; set => m_w = value; }
        public float height { get => m_h; set => m_h = value; }
        public float xMin { get => m_x; set { float mx = xMax; m_x = value; m_w = mx - value; } }
        public float xMax { get => m_x + m_w; set => m_w = value - m_x; }

        public override string ToString() => FormattableString.Invariant($"(x:{m_x:F2}, y:{m_y:F2}, width:{m_w:F2}, height:{m_h:F2})");
    }
}
