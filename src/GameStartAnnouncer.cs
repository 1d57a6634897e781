/*
 * Presents the game-start announcements and decides which button the player ends with. In arcade
 * mode after the arcade has started, only the quit button shows. Otherwise the done button
 * advances entries, the selling box appears at the second-to-last entry outside arcade mode, and
 * the last entry comes with the start button. Leaving starts the arcade, returns to the menu, or
 * marks the trader as passed on a first-day daytime, and leaving through NextAnnounce also clears
 * FirstDay.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStartAnnouncer : Announcer
{

    public BobbySellingBox sellingBox;
    public Button startButton;
    public Button quitButton;

    public override void Setup()
    {
        base.Setup();

        if(GameSystemScript.Instance.ArcadeMode && GameSystemScript.Instance.arcadeBank.hasStarted)
        {
            doneButton.gameObject.SetActive(false);
            startButton.gameObject.SetActive(false);
            quitButton.gameObject.SetActive(true);
        }
        else
        {
            doneButton.gameObject.SetActive(true);
            startButton.gameObject.SetActive(false);
            sellingBox.gameObject.SetActive(false);
            quitButton.gameObject.SetActive(false);
        }
    }


    public override void NextAnnounce()
    {
        // With announcementsCount 5, clicks here move the index to 1, 2 and 3, and reaching 3
        // (count - 2) outside arcade mode swaps the done button for the selling box. The next
        // click shows entry 4 with the start button, and the click after that leaves.
        if(announcementIndex < announcementsCount - 2)
        {
            announcementIndex++;
            ClearVisual();
            DisplayAnnounce();
            if (sellingBox != null && !GameSystemScript.Instance.ArcadeMode && announcementIndex == announcementsCount - 2)
            {
                doneButton.gameObject.SetActive(false);
                sellingBox.gameObject.SetActive(true);
            }
        }
        else
        {
            // A visible start or quit button means the final stage has been reached, so this click
            // leaves instead of advancing.
            if(startButton.gameObject.activeSelf || quitButton.gameObject.activeSelf){
                GoToEntrance();
                GameSystemScript.Instance.FirstDay = false;
            }
            else
            {
                if (doneButton.gameObject.activeSelf)
                    doneButton.gameObject.SetActive(false);
                startButton.gameObject.SetActive(true);
                announcementIndex++;
                ClearVisual();
                DisplayAnnounce();
            }
        }
    }

    public override void GoToEntrance()
    {
        ClearVisual();
        if(GameSystemScript.Instance.ArcadeMode)
        {
            if (!GameSystemScript.Instance.arcadeBank.hasStarted)
            {
                GameSystemScript.Instance.StartArcade();
            }
            else
            {
                GameSystemScript.Instance.GoToMenu();
            }
        }
        else if (GameSystemScript.Instance.FirstDay && !GameSystemScript.Instance.nightTime)
        { 
            CrowdManager.Instance.traderPassed = true;
        }
        base.GoToEntrance();
    }

}
