/*
 * Shows every queued announcement at once, as pairs on wrapper items in a scrolling list, instead
 * of one entry per click. Any click on a wired button leaves: GoToEntrance calls PostFouille and
 * then the base cleanup. Setup removes wrappers left from an earlier run and scrolls the list back
 * to the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PostFouilleAnnouncer : Announcer
{
    public GameObject WrapperTemplate;

    public Transform scrollingPanel;
    public Scrollbar scrollBar;
    List<FouilleDisplayWrapper> wrappers = new List<FouilleDisplayWrapper>();


    public override void Setup()
    {
        base.Setup();

        if (wrappers.Count > 0)
            ClearWrappers();


        ScrollbarHelper.ScrollBarUp(scrollBar);
    }

    public void MoveScroolBar(int i)
    {
        // Moves the bar 0.35 per step in the direction of i's sign, animated over 0.2 seconds.
        float newVal = scrollBar.value + 0.35f * i;
        DOTween.To(() => scrollBar.value, x => scrollBar.value = x, newVal, 0.2F);
    }

    public override void NextAnnounce()
    {
        GoToEntrance();
    }

    protected override void DisplayAnnounce()
    {
        DisplayWrappers();
    }


    public override void GoToEntrance()
    {
        GameSystemScript.Instance.PostFouille();
        base.GoToEntrance();
    }

    void DisplayWrappers()
    {
        if (!canvas.activeInHierarchy)
            canvas.SetActive(true);

        CreateWrappers();

        for (int i = 0; i < wrappers.Count; i++)
        {
            // Two entries per wrapper, with announcementsCount / 2 wrappers in the list; for
            // example, 4 announcements fill 2 wrappers and empty the queue.
            wrappers[i].Setup(announcements.Dequeue(), announcements.Dequeue());
        }

    }

    void CreateWrappers()
    {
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
        foreach (FouilleDisplayWrapper fdw in wrappers)
        {
            Destroy(fdw.gameObject);
        }
        wrappers.Clear();
    }
}
