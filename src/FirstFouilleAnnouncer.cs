/*
 * Runs the first search's announcement in two stages. The first DisplayAnnounce lays the queued
 * announcements out in pairs on wrapper items in a scrolling list. Each later click hides that
 * list and shows the next of four tutorial texts, each with its visual. Before the last text it
 * calls FakeSpawn on GameSystemScript.objToDestroy and swaps the done button for the start button.
 * The click after the last text calls PostFouille and walks out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FirstFouilleAnnouncer : Announcer
{
    public GameObject WrapperTemplate;

    /// <summary>
    /// Counts the tutorial texts shown so far. NextAnnounce increments it before DisplayAnnounce,
    /// so the text on screen uses visuals[firstTutorialIndex - 1].
    /// </summary>
    public int firstTutorialIndex = 0;
    public int firstTutorialAnnouncementsCount;
    public Queue<string> firstTutorialAnnouncements = new Queue<string>();
    public GameObject WrapperScreen;
    public GameObject TutorialScreens;
    public Transform scrollingPanel;
    public Scrollbar scrollBar;
    public Button startButton;
    List<FouilleDisplayWrapper> wrappers = new List<FouilleDisplayWrapper>();


    public override void Setup()
    {
        base.Setup();
        // Appended to the existing queue; ShutDown clears it, so a Setup that follows ShutDown
        // leaves exactly these four entries.
        firstTutorialAnnouncements.Enqueue(GameTextManager.Instance.GetAnnounce(17));
        firstTutorialAnnouncements.Enqueue(GameTextManager.Instance.GetAnnounce(18));
        firstTutorialAnnouncements.Enqueue(GameTextManager.Instance.GetAnnounce(19));
        firstTutorialAnnouncements.Enqueue(GameTextManager.Instance.GetAnnounce(20, "\n\n"));

        firstTutorialIndex = 0;

        firstTutorialAnnouncementsCount = firstTutorialAnnouncements.Count;

        doneButton.gameObject.SetActive(true);
        startButton.gameObject.SetActive(false);

        WrapperScreen.SetActive(true);
        TutorialScreens.SetActive(false);
        if(wrappers.Count > 0)
            ClearWrappers();

        ScrollbarHelper.ScrollBarUp(scrollBar);
    }

    public override void ShutDown()
    {
        base.ShutDown();
        firstTutorialAnnouncements.Clear();
    }

    public void MoveScroolBar(int i)
    {
        // Each step moves the bar by 0.35 in the direction of i's sign, tweened over 0.2 seconds
        // from the current value.
        float newVal = scrollBar.value + 0.35f * i;
        DOTween.To(() => scrollBar.value, x => scrollBar.value = x, newVal, 0.2F);
    }

    public override void NextAnnounce()
    {
        // With four tutorial texts, clicks at index 0 to 3 show texts one to four. The click at
        // index 3 also brings up the start button, and the click at index 4 leaves.
        if(firstTutorialIndex < firstTutorialAnnouncementsCount){
            if (wrappers.Count > 0)
                ClearWrappers();

            if (WrapperScreen.activeSelf)
                WrapperScreen.SetActive(false);
            
            if (!TutorialScreens.activeSelf)
                TutorialScreens.SetActive(true);

            if(firstTutorialIndex == firstTutorialAnnouncementsCount -1)
            {
                MainSpawnerManager.Instance.FakeSpawn(GameSystemScript.Instance.objToDestroy.ToArray());
                doneButton.gameObject.SetActive(false);
                startButton.gameObject.SetActive(true);
            }
            firstTutorialIndex++;
            ClearVisual();
            DisplayAnnounce();
        }
        else
        {
           GoToEntrance();
        }
    }

    protected override void DisplayAnnounce()
    {
        // The announcement queue decides the stage: while it holds entries the paired list is
        // shown, and once it is empty the tutorial queue is used.
        if (announcements.Count > 0)
        {
            DisplayWrappers();
        }
        else
        {
            if (doText != null)
            {
                doText.Complete();
                doText = null;
            }
            announceTextSolo.text = string.Empty;
            announceTextWithVisuals.text = string.Empty;

            // firstTutorialIndex is at least 1 here because NextAnnounce increments it first; for
            // example, the first click shows text one with visuals[0].
            if (visuals.Length > 0 && visuals[firstTutorialIndex - 1] != null)
            {
                doText = GameTextManager.Instance.DisplayText(firstTutorialAnnouncements.Dequeue(), announceTextWithVisuals, 1.5f);
                _currentVisual = PoolingManager.Create(visuals[firstTutorialIndex - 1], visualAnchor.position, visualAnchor.rotation, Clusters.UIElements, false);
                _currentVisual.transform.SetParent(visualAnchor, true);
            }
            else
            {
                doText = GameTextManager.Instance.DisplayText(firstTutorialAnnouncements.Dequeue(), announceTextSolo, 1.5f);
            }
        }

    }

    void DisplayWrappers()
    {
        if (!canvas.activeInHierarchy)
            canvas.SetActive(true);

        CreateWrappers();

        for (int i = 0; i < wrappers.Count; i++)
        {
            // Each wrapper takes two consecutive entries, so the queue is read in pairs.
            wrappers[i].Setup(announcements.Dequeue(), announcements.Dequeue());
        }

    }

    public override void GoToEntrance()
    {
        GameSystemScript.Instance.PostFouille();
        base.GoToEntrance();
    }

    void CreateWrappers()
    {
        // One wrapper per pair, based on the original count: 6 announcements give 3 wrappers, and
        // integer division leaves an unpaired last entry out of the count.
        for (int i = 0; i < announcementsCount / 2; i++)
        {
            GameObject obj = Instantiate(WrapperTemplate, scrollingPanel);
            FouilleDisplayWrapper wrapper = obj.GetComponent<FouilleDisplayWrapper>();
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = scrollingPanel.localRotation;
            wrappers.Add(wrapper);
        }

    }

    void ClearWrappers()
    {
        // Destroys the wrapper objects and empties the list, so the next CreateWrappers starts
        // from none.
        foreach (FouilleDisplayWrapper fdw in wrappers)
        {
            Destroy(fdw.gameObject);
        }
        wrappers.Clear();
    }

}
