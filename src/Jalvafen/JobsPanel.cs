/*
 * Acts as the jobs submenu: whenever it is shown or hidden, it resets both scrollbars to the top
 * and refreshes the trader's stats text. Scroll actions pick a scrollbar by prefix and a direction
 * by suffix, then tween that scrollbar to the next stop point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class JobsPanel : SubMenu
    {
        public PlayerStuffContainer playerStuff;
        public Scrollbar playerStuffScrollBar;
        public Scrollbar jobScrollBar;

        float tweenDuration = 0.2f;

        public override void SetActive(bool active)
        {
            base.SetActive(active);

            ScrollbarHelper.ScrollBarUp(jobScrollBar);
            ScrollbarHelper.ScrollBarUp(playerStuffScrollBar);

            if (TraderMaster.Instance != null)
                TraderMaster.Instance.jobScript.RefreshStatText();
        }

        public override void Execute(string action)
        {
            base.Execute(action);

            Scrollbar scrollbar = null;
            // Actions without these prefixes, or without the Up or Down suffix, get only the base
            // handling.
            if (action.StartsWith("JobScrl"))
            {
                scrollbar = jobScrollBar;
            }
            else if (action.StartsWith("StuffScrl"))
            {
                scrollbar = playerStuffScrollBar;
            }
            else
            {
                return;
            }

            var stopperList = ScrollbarHelper.ComputeSimpleStopperList(scrollbar);
            float newScrollValue = -1;
            // The tolerance keeps a value that sits on a stopper from choosing that same stopper
            // again.
            float small = 0.01f;

            if (action.EndsWith("Up"))
            {
                // On cherche le prochain stopper après le scroll.value actuel:                
                for (int i = 0; i < stopperList.Count; i++)
                {
                    // With ascending stoppers such as [0, 0.5, 1] and a value of 0.5, 0.5 is not
                    // above 0.51, so 1 is chosen; if no stopper lies above, the bar goes to 1.
                    if (stopperList[i] > scrollbar.value + small)
                    {
                        newScrollValue = stopperList[i];
                        break;
                    }
                }

                if (newScrollValue == -1)
                    newScrollValue = 1f;
            }
            else if (action.EndsWith("Down"))
            {
                for (int i = stopperList.Count - 1; i >= 0; --i)
                {
                    if (stopperList[i] < scrollbar.value - small)
                    {
                        newScrollValue = stopperList[i];
                        break;
                    }
                }

                // If no stopper lies below the value minus the tolerance, the bar goes to the
                // bottom at 0.
                if (newScrollValue == -1)
                    newScrollValue = 0;
            }
            else
            {
                return;
            }

            ScrollbarHelper.SetScrollbar(scrollbar, newScrollValue, tweenDuration);
        }
    }
}
