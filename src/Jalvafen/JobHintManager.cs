/*
 * Builds and shows a hover hint for the needs strip or the rewards strip of a job window. Start
 * works out from the object's name which strip it serves and finds the parent JobWindow. Refresh
 * joins the display names of the tags that are active into a comma-separated list and formats that
 * list into a hint template. Pointer enter rebuilds the text before showing it on the hand derived
 * from the pointer id, and pointer exit or disabling hides it on that same stored hand.
 */
using DG.Tweening;
using NewtonVR;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalvafen
{
    public class JobHintManager : EventTrigger
    {
        private bool isReward = false;
        private JobWindow win;
        private string textToDisplay;
        private NVRHand hand;

        void Start()
        {
            isReward = gameObject.name.Contains("Rewards");
            win = GetComponentInParent<JobWindow>();
            Refresh();
        }

        public override void OnPointerEnter(PointerEventData data)
        {
            base.OnPointerEnter(data);
            Refresh();
            ShowHint(data);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            HideHint();
        }

        private void OnDisable()
        {
            HideHint();
        }

        void Refresh()
        {
            string gatherer = string.Empty;

            if (isReward)
            {
                for (int i = 0; i < win.rewards.Length; i++)
                {
                    if (win.rewards[i].gameObject.activeInHierarchy)
                    {

                        // An ID of -1 means the object has no database entry, so a generic menu
                        // text is added in its place.
                        int nameId = (int)TabReader.Instance.GetProperty(win.rewards[i].objectGiven, (int)ObjectDatabaseColumn.ID_Obj);
                        if (nameId != -1)
                            gatherer += GameTextManager.Instance.GetObjectName(nameId);
                        else
                            gatherer += GameTextManager.Instance.GetText("TabletMenu", 17);

                        gatherer += ", ";
                    }
                }
            }
            else
            {
                for (int i = 0; i < win.needs.Length; i++)
                {

                    if (win.needs[i].gameObject.activeInHierarchy)
                    {
                        int nameId = (int)TabReader.Instance.GetProperty(win.needs[i].objectGiven, (int)ObjectDatabaseColumn.ID_Obj);

                        if (nameId != -1)
                        {
                            gatherer += GameTextManager.Instance.GetObjectName(nameId);
                        }
                        else
                            gatherer += GameTextManager.Instance.GetText("TabletMenu", 17);

                        gatherer += ", ";
                    }
                }
            }

            // Each active tag adds a trailing ", ", so dropping the last two characters removes
            // the final separator; with no active tags the string is empty and left as is.
            if (gatherer.Length > 0)
                gatherer = gatherer.Remove(gatherer.Length - 2);

            // Reward hints take only the list, while needs hints take the job giver's name first
            // and then the list.
            object[] args = isReward ? new object[] { gatherer } : new object[] { win.jobDudeName, gatherer };
            textToDisplay = GameTextManager.Instance.GetHint(isReward ? 14 : 6, args);
        }

        public void ShowHint(PointerEventData data)
        {
            // Maps the pointer id to a hand index: id 1 gives 0 and id 0 gives 1.
            hand = NVRPlayer.Instance.Hands[(data.pointerId - 1) * -1];
            HintManager.One.ShowHint(hand, textToDisplay, HintAnim.Nothing, true);
        }

        public void HideHint()
        {
            // hand is only set once a hint has been shown, so nothing is hidden if no hint was
            // ever shown.
            if (hand != null)
                HintManager.One.HideHint(hand);
        }
    }
}
