/*
 * Sets up the tutorial selection scene. It loads table 0 and the object database if present,
 * initializes the jail walls, turns fog on and sets the player's contour fall-off depth.
 */
using UnityEngine;

public class TutorialSelectionManager : MonoBehaviour
{
    void Awake()
    {
        if(FindObjectOfType<TabReader>() != null)
        {
            FindObjectOfType<TabReader>().LoadTab(0, false);
        }

        if(FindObjectOfType<ObjectDatabase>() != null)
        {
            FindObjectOfType<ObjectDatabase>().init();
        }

        FindObjectOfType<JailWallManager>().Init();

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        FogManager.Fog = true;
        player.GetComponentInChildren<Kino.Contour>().fallOffDepth = 3.5f;
    }
}
