/*
 * Keeps a single menu music player alive across scenes, and a second instance destroys itself on
 * Awake. Start waits half a second, plays the logo jingle if the active scene has build index 0,
 * then plays the menu music. musicEvent ends up holding the music's id. When a scene named
 * prison... or _EndGame becomes active, it stops that event, unregisters and destroys itself, so a
 * later menu can create a new player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMusicPlayer : MonoBehaviour
{
    public static MenuMusicPlayer Instance;

    uint musicEvent;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(StartSound(SceneManager.GetActiveScene().buildIndex == 0));

        SceneManager.activeSceneChanged += ActiveSceneChanged;
    }

    IEnumerator StartSound(bool loadLogo)
    {
        yield return new WaitForSeconds(0.5f);
        if (loadLogo)
        {
            musicEvent = AkSoundEngine.GetIDFromString("Play_Logo_Jingle");
            AkSoundEngine._PostEvent(musicEvent, gameObject);
        }

        musicEvent = AkSoundEngine.GetIDFromString("Play_Music_Level3_Day");
        AkSoundEngine._PostEvent(musicEvent, gameObject);
    }

    void ActiveSceneChanged(Scene current, Scene next)
    {
        if (next.name.StartsWith("prison") || next.name == "_EndGame")
        {
            AkSoundEngine.ExecuteActionOnEvent(musicEvent, AkActionOnEventType.AkActionOnEventType_Stop);

            Instance = null;
            SceneManager.activeSceneChanged -= ActiveSceneChanged;
            Destroy(gameObject);
        }
    }

}
