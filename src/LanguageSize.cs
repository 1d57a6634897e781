using System;
using UnityEngine;

// Font sizes of the hand hints for one language: short texts get maxSize, long ones shrink down to minSize.
[Serializable]
public class LanguageSize
{
    public float maxSize = 0.04f;
    public float minSize = 0.02f;
    public int shortLength = 20;
    public int longLength = 120;

    public float getSize(int textLength)
    {
        if (longLength <= shortLength)
            return maxSize;
        float t = Mathf.Clamp((float)(textLength - shortLength) / (longLength - shortLength), 0f, 1f);
        return Mathf.Lerp(maxSize, minSize, t);
    }
}
