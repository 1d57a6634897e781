/*
 * Static helpers for Unity UI scroll views: returning a view to its top, tweening a scrollbar
 * value with DOTween, and computing snap stops. ScrollBarUp accepts a component, a Scrollbar or a
 * ScrollRect, resolves it to a ScrollRect, makes sure an UpdateMaskFromScrollbar component is
 * attached, and starts a reset coroutine on it. ComputeStopperList merges item tops and header
 * tops and converts them into scroll fractions from 0 to 1.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarHelper : MonoBehaviour
{
    public bool ExecOnEnable;
    static ScrollbarScriptableAsset _Asset;

    public static ScrollbarScriptableAsset Asset
    {
        get
        {
            // Loaded lazily and cached; if the resource is missing the result stays null and the
            // load is retried on the next access.
            if (_Asset == null)
            {
                _Asset = Resources.Load("ScrollbarScriptableAsset") as ScrollbarScriptableAsset;
            }
            return _Asset;
        }
    }

    public void OnEnable()
    {
        if (ExecOnEnable)
        {
            ScrollBarUp(this);
        }
    }

    /// <summary>
    /// Moves the content far down, waits one frame, then sets the normalized position to 1, so the
    /// second step runs after a frame has passed.
    /// </summary>
    static IEnumerator MoveFast(ScrollRect rect)
    {
        rect.content.transform.localPosition = new Vector3(0f, -10000f, 0f);

        yield return null;

        rect.verticalNormalizedPosition = 1f;
    }

    public static bool ScrollBarUp(Component comp)
    {
        // Tries a Scrollbar on the same object first, then a ScrollRect, and returns false when
        // neither is present.
        if (ScrollBarUp(comp.GetComponent<Scrollbar>()))
        {
            return true;
        }

        if (ScrollBarUp(comp.GetComponent<ScrollRect>()))
        {
            return true;
        }

        return false;
    }

    public static bool ScrollBarUp(ScrollRect rect)
    {
        if (rect != null)
        {
            if (rect.GetComponent<UpdateMaskFromScrollbar>() == null)
                rect.gameObject.AddComponent<UpdateMaskFromScrollbar>();
            rect.StartCoroutine(MoveFast(rect));
            return true;
        }

        return false;
    }

    public static bool ScrollBarUp(Scrollbar bar)
    {
        if (bar != null)
        {
            ScrollRect rect = bar.GetComponentInParent<ScrollRect>();
            return ScrollBarUp(rect);
        }
        else
        {
            return false;
        }
    }

    public static void MoveScrollbar(Scrollbar bar, float diff, float duration)
    {
        // The offset is added to the current value with no clamping here before tweening.
        float targetValue = bar.value + diff;


        SetScrollbar(bar, targetValue, duration);

    }

    public static void SetScrollbar(Scrollbar bar, float targetValue, float duration)
    {
        DG.Tweening.DOTween.To(() => bar.value, x => bar.value = x, targetValue, duration);
    }

    public static List<float> ComputeSimpleStopperList(Scrollbar bar)
    {
        var startTime = Time.realtimeSinceStartup;

        var Viewport = bar.GetComponentInParent<UnityEngine.UI.ScrollRect>().viewport;

        // Only the children of the viewport's first child are taken as items and no headers are
        // passed, so the merge reduces to the item list.
        var objectsTransform = Viewport.GetChild(0).Cast<RectTransform>();

        var stoppers = ComputeStopperList(Viewport, objectsTransform, new RectTransform[] { });

        Debug.LogFormat("Time to compute stopper: {0}", Time.realtimeSinceStartup - startTime);

        return stoppers;
    }

    public static List<float> ComputeStopperList(RectTransform Viewport, IEnumerable<RectTransform> objectsTransform, IEnumerable<RectTransform> headersTransform)
    {
        var viewportHeight = Viewport.rect.height;

        float objectHeight = 0;

        var corners = new Vector3[4];

        List<float> objectsStoppers = objectsTransform.Select(b =>
        {
            b.GetWorldCorners(corners);
            // objectHeight ends as the height of the last item enumerated and is used as the item
            // height for every stop.
            objectHeight = corners[1].y - corners[0].y;
            return corners[1].y;

        })
        .Distinct()
        .ToList();

        List<float> headersStopper = headersTransform.Select(b =>
        {
            b.GetWorldCorners(corners);
            return corners[1].y;
        })
        .Distinct()
        .ToList();

        objectsStoppers.Sort();
        headersStopper.Sort();

        var stoppers = new List<float>();
        int objectIndex = 0;
        int headerIndex = 0;

        while (objectIndex < objectsStoppers.Count && headerIndex < headersStopper.Count)
        {
            float objectStopper = objectsStoppers[objectIndex];
            float headerStopper = headersStopper[headerIndex];

            // When a header top is at or above the next item top, it replaces the last stop
            // already taken; items at 10 and 30 with a header at 25 give stops 25 and 30.
            if (objectStopper < headerStopper)
            {
                stoppers.Add(objectStopper);
                objectIndex++;
            }
            else
            {
                if (stoppers.Count > 0)
                    stoppers[stoppers.Count - 1] = headerStopper;
                headerIndex++;
            }
        }

        if (headerIndex < headersStopper.Count && stoppers.Count > 0)
        {
            // Headers left after the items run out replace the last stop with the highest
            // remaining header.
            stoppers[stoppers.Count - 1] = headersStopper[headersStopper.Count - 1];
        }

        for (; objectIndex < objectsStoppers.Count; objectIndex++)
        {
            stoppers.Add(objectsStoppers[objectIndex]);
        }

        if (stoppers.Count == 0)
            return stoppers;

        // The lowest item's bottom plus the viewport height marks the line every stop below is
        // dropped at.
        float ViewportTopPosition = stoppers[0] - objectHeight;
        float ViewportBottomTop = ViewportTopPosition + viewportHeight;

        while (stoppers.Count > 0 && stoppers[0] < ViewportBottomTop)
        {
            stoppers.RemoveAt(0);
        }

        if (stoppers.Count == 0)
            return stoppers;

        float heightOfScrollingArea = stoppers[stoppers.Count - 1] - ViewportBottomTop;

        // Remaining stops become fractions of the distance from that line to the highest stop;
        // with the line at 100 and the top at 300, a stop at 200 maps to 0.5 and the top to 1.
        stoppers = stoppers.Select(s =>
        {
            var diff = s - ViewportBottomTop;

            return diff / heightOfScrollingArea;
        })
        .ToList();

        // A 0 is prepended when the first fraction is above 0, so the start position is always a
        // stop.
        if (stoppers[0] > 0)
            stoppers.Insert(0, 0);

        return stoppers;
    }
}
