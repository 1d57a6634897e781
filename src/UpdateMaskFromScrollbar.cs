/*
 * Fades a soft mask at the scroll edges by choosing one cell of a strip texture with 30×30 cells,
 * using the vertical scrollbar position. Near the top or bottom the matching fade distance
 * shrinks. Example: value 0 gives dist_top 0 and dist_bot 10, so the index is 10·30+0 = 300 and uv
 * x is 300/900. Mid-scroll gives 310.
 */
using SoftMasking;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UpdateMaskFromScrollbar : MonoBehaviour
{
    Scrollbar bar;
    SoftMask mask;

    int shadeHeight = 30;

    // Use this for initialization
    void OnEnable()
    {
        ScrollRect scroll = GetComponent<ScrollRect>();
        bar = scroll.verticalScrollbar;

        bar.onValueChanged.AddListener(valueChange);

        mask = GetComponentInChildren<SoftMask>();
        // onValueChanged fires only on change, so the current position is applied once, a frame
        // after enabling.
        StartCoroutine(LateStart());

    }

    IEnumerator LateStart()
    {
        yield return null;
        valueChange(bar.value);
    }

    void OnDisable()
    {
        bar.onValueChanged.RemoveListener(valueChange);
    }

    void valueChange(float value)
    {
        int dist_bot = (shadeHeight - 1);
        int dist_top = (shadeHeight - 1);

        if (value < 0.2f)
        {
            dist_top = (int)(value * 5 * shadeHeight);
        }

        if (value > 0.8f)
        {
            dist_bot = (int)((1f - value) * 5f * shadeHeight);
        }
        // The 10 cap means any position between 0.2 and 0.8 uses cell 10,10 instead of 29,29.
        dist_top = Mathf.Min(dist_top, 10);
        dist_bot = Mathf.Min(dist_bot, 10);

        int uv_idx = dist_bot * shadeHeight + dist_top;
        Rect uv_rect = mask.textureUVRect;
        float texture_pos_size = 1.0f / (shadeHeight * shadeHeight);
        uv_rect.x = uv_idx * texture_pos_size;
        uv_rect.width = texture_pos_size;
        mask.textureUVRect = uv_rect;
    }
}
