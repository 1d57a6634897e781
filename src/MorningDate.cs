/*
 * Fills a morning header with the weekday, the date with an ordinal suffix and a day count, all
 * from the game's shared date state and localized texts, then plays its entry animation.
 * Initialize must run before SetDate, since SetDate waits one second and then writes to the cached
 * text fields and animator. AnimDone plays the exit trigger and raises the UI manager's
 * header-ending event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MorningDate : MonoBehaviour
{
    /// <summary>
    /// These fields are filled once by Initialize and stay null until it runs.
    /// </summary>
    TextMeshProUGUI theDayText;
    TextMeshProUGUI theDateText;
    TextMeshProUGUI countDays;
    Animator anim;

    /// <summary>
    /// Assigne les variables
    /// </summary>
    public void Initialize()
    {
        // Day, Date and Count are all looked up under the first child, so that child must hold all
        // three text objects.
        theDayText = transform.GetChild(0).Find("Day").GetComponent<TextMeshProUGUI>();
        theDateText = transform.GetChild(0).Find("Date").GetComponent<TextMeshProUGUI>();
        countDays = transform.GetChild(0).Find("Count").GetComponent<TextMeshProUGUI>();
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Lance l'affichage des paramètres et l'animation
    /// </summary>
    public void SetDate()
    {
        StartCoroutine(DelaySetDate());
    }

    IEnumerator DelaySetDate()
    {
        yield return new WaitForSeconds(1);
        theDayText.text = GameTextManager.Instance.GetText("Jour", (int)GameSystemScript.Instance.jour);
        int day = GameSystemScript.Instance.laDate;

        string suffix = GetSuffix(day);
        // Entry 1 of HeadDisplay gets two arguments: the day number with its suffix, and the
        // localized month name.
        theDateText.text = GameTextManager.Instance.GetText("HeadDisplay", 1, new object[] {GameSystemScript.Instance.laDate + suffix, GameTextManager.Instance.GetText("Mois", (int)GameSystemScript.Instance.mois)});

        // Zero days passed uses its own text. Otherwise the shown count is one-based, so
        // daysPassed 4 displays 5.
        if (GameSystemScript.Instance.daysPassed == 0)
        {
            countDays.text = GameTextManager.Instance.GetText("HeadDisplay", 2);
        }
        else {
          countDays.text = GameTextManager.Instance.GetText("HeadDisplay", 3, new object[] {GameSystemScript.Instance.daysPassed + 1});
        }

        LaunchAnim();
    }

    /// <summary>
    /// English and French each have a rule; any other language gets an empty suffix.
    /// </summary>
    string GetSuffix(int day)
    {
        string suffix = string.Empty;
        //English special case
        if(GameTextManager.Instance.currentLanguage == Languages.English)
        {
            //there is some exceptions, since number end ith th, not already handled numbers can be 10,11,12,13 (all default 'th')
            if (day == 10 || day == 11 || day == 12 || day == 13)
            {
                suffix = "th";
            }
            else
            {
                // Uses the last digit of laDate, which DelaySetDate also passes as day. For
                // example, 22 ends in 2 and gives "nd", while 11 is caught above and gets "th".
                switch (GameSystemScript.Instance.laDate % 10)
                {
                    //pattern with 'th' is lesser
                    case 1:
                        suffix = "st";
                        break;
                    case 2:
                        suffix = "nd";
                        break;
                    case 3:
                        suffix = "rd";
                        break;
                    default:
                        suffix = "th";
                        break;
                }
            }
            return suffix;
        }
        //French case
        if(GameTextManager.Instance.currentLanguage == Languages.French)
        {
            // In French only the first of the month takes "er".
            suffix = (day == 1) ? "er" : "ième";
        }
        return suffix;
    }

    /// <summary>
    /// Déclenche l'animation
    /// </summary>
    private void LaunchAnim()
    {
        anim.SetTrigger("in");
    }

    /// <summary>
    /// Ferme le tableau si l'animation est terminé
    /// </summary>
    public void AnimDone()
    {
        // Listeners of headDisplayEnding are notified right away, without waiting for the exit
        // animation.
        anim.SetTrigger("out");
        UIManager.Instance.headDisplayEnding.Invoke();
    }
}
