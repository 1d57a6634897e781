/*
 * Steps through announcements one click at a time. After the last one it goes to the menu in
 * arcade mode, or otherwise calls PostFouille, and then walks out.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicAnnouncer : Announcer {


    public override void NextAnnounce()
    {
        // With announcementsCount 3, index 0 is shown first, two clicks advance to 1 and 2, and
        // the third click leaves.
        if(announcementIndex < announcementsCount-1){
            announcementIndex++;
            Destroy(_currentVisual);
            DisplayAnnounce();
        }
        else
        {
            GoToEntrance();
        }
    }

    public override void GoToEntrance()
    {
        if(GameSystemScript.Instance.ArcadeMode)
        {
            GameSystemScript.Instance.GoToMenu();
        }
        else
        {
            GameSystemScript.Instance.PostFouille();
        } 
        base.GoToEntrance();
    }




}
