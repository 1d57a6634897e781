/*
 * Trade page with three scrolled lists. Showing the page passes each scrollbar to
 * ScrollbarHelper.ScrollBarUp. "subact" commands such as "BasketScrlUp" or "StuffScrlDown" move
 * the matching bar to the next stop: the stops are computed from the labels and buttons inside
 * that list's viewport, and the bar tweens there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalvafen
{
    public class TradePanel : SubMenu
    {
        public Scrollbar playerStuffScrollBar, marcketScrollBar, basketScrollBar;

        /// <summary>
        /// Length in seconds of each scroll-step tween.
        /// </summary>
        private float tweenDuration = 0.2f;

        public override void SetActive(bool active)
        {
            base.SetActive(active);

            ScrollbarHelper.ScrollBarUp(marcketScrollBar);
            ScrollbarHelper.ScrollBarUp(basketScrollBar);
            ScrollbarHelper.ScrollBarUp(playerStuffScrollBar);
        }

        public override void Execute(string args)
        {
            // The base splits args into argTab and handles "Refresh"; non-scroll commands like
            // that return below.
            base.Execute(args);

            string action = argTab[0];
            Scrollbar bar;

            if (action.StartsWith("BasketScrl"))
            {
                bar = basketScrollBar;
            }
            else if (action.StartsWith("MarcketScrl"))
            {
                bar = marcketScrollBar;
            }
            else if (action.StartsWith("StuffScrl"))
            {
                bar = playerStuffScrollBar;
            }
            else
            {
                return;
            }
            List<float> stops = ComputeStopper(bar);

            // -1 means no stop was found; the epsilon stops the stop at the current position from
            // being picked again.
            float target = -1;
            float epsilon = 0.01f;

            // Up takes the first stop above value + 0.01, scanning from the front, or 1 if there
            // is none; Down takes the first stop below value − 0.01, scanning from the back, or 0.
            // With stops 0.2, 0.5 and 0.8 at value 0.5, Up goes to 0.8 and Down to 0.2.
            if (action.EndsWith("Up"))
            {
                for (int i = 0; i < stops.Count; i++)
                {
                    if (stops[i] > bar.value + epsilon)
                    {
                        target = stops[i];
                        break;
                    }
                }

                if (target == -1)
                {
                    target = 1;
                }
            }
            else if (action.EndsWith("Down"))
            {
                for (int i = stops.Count - 1; i >= 0; i--)
                {
                    if (stops[i] < bar.value - epsilon)
                    {
                        target = stops[i];
                        break;
                    }
                }

                if (target == -1)
                {
                    target = 0;
                }
            }
            else
            {
                return;
            }

            ScrollbarHelper.SetScrollbar(bar, target, tweenDuration);
        }

        private List<float> ComputeStopper(Scrollbar bar)
        {
            var time = Time.realtimeSinceStartup;

            var maskArea = bar.GetComponentInParent<ScrollRect>().viewport;
            // The viewport's first child holds the rows that are measured; only texts named
            // "Label" count as labels, while every Button counts.
            Transform childArea = maskArea.transform.GetChild(0); //the parent of the element in the masked area

            IEnumerable<RectTransform> labels =
                childArea.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.name == "Label").Select(b => b.transform).Cast<RectTransform>();
            IEnumerable<RectTransform> buttons =
                childArea.GetComponentsInChildren<Button>().Select(b => b.transform).Cast<RectTransform>();

            List<float> stops = ScrollbarHelper.ComputeStopperList(maskArea, buttons, labels);

            // Logs the real time spent computing the stops.
            Debug.LogFormat("Time to compute stopper: {0}", Time.realtimeSinceStartup - time);
            return stops;
        }
    }
}
