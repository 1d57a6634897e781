/*
 * Loads a save slot from any scene by running a coroutine on a hidden helper behaviour. The
 * coroutine first waits for an active scene other than the init scene. It then waits for a
 * LoadingManager, loading scene 0 if init isn't done, and for that manager to finish loading. Next
 * it moves to _MainMenu while staying faded, and asks PreloadingManagerCommon to load the file,
 * unfading if that fails. The helper's GameObject is destroyed at the end, except on the
 * out-of-range ID path.
 */
using Jalvafen.Utils;
using Jalvafen.Contrepoids;
using System.Collections;
using UnityEngine;

using System.Linq;

public class LoadSaveFromAnywhere
{
    private class LoadSaveMenuHelper : UnityEngine.MonoBehaviour { }

    public static void LoadSave(int saveId)
    {
        LoadSaveMenuHelper helper = null;
        helper = GlobalUtils.GlobalManager<LoadSaveMenuHelper>(ref helper);

        // Stopping earlier coroutines lets a new request replace one still in progress.
        helper.StopAllCoroutines();
        helper.StartCoroutine(LoadSaveCoroutine(helper, saveId));
    }

    static IEnumerator LoadSaveCoroutine(MonoBehaviour helper, int saveId)
    {
        Debug.LogWarningFormat("Trying to load save {0}", saveId);


        SceneActivator.SceneToLoadAfterInit = string.Empty;
        var loader = SceneLoader.Instance;

        var finishLoading = false;
        // Loops until some active scene has a value and a build index other than 0.
        while(!finishLoading)
        {
            foreach(var scene in loader.GetInfosActive())
            {
                if(!scene.scene.HasValue)
                    continue;

                // Don't load if we're on the init scene
                if(scene.scene.Value.buildIndex == 0)
                {
                    continue;
                }

                finishLoading = true;
            }
            yield return null;
        }
        

        var loadingmanager = LoadingManager.Instance;
        while (loadingmanager == null)
        {
            Debug.LogWarning("Could't find loading manager");
            // Load init scene if not done
            if (!SceneActivator.InitDone)
            {
                yield return SceneLoader.LoadScene(0).WaitForActive();
            }
            yield return null;
            loadingmanager = LoadingManager.Instance;
        }

        // Let everything render so it's all set
        while(loadingmanager.IsLoading == true)
        {
            yield return null;
        }

        // Load the main menu if we're not at the main menu right now
        var currentInfo = loader.GetInfosActive().FirstOrDefault();
        // Treats the first active scene info as the current scene. With stayFaded the screen stays
        // dark through the save load.
        if (currentInfo.name != "_MainMenu")
        {
            yield return loadingmanager.FadeNLoad("_MainMenu", stayFaded: true);
        }

        // Accepted save IDs run from 0 to 5 inclusive.
        if (saveId < 0 || saveId > 5)
        {
            Debug.LogWarningFormat("BREAKING NEWWSSSS to load save {0}", saveId);
            loadingmanager.Unfade();
            yield break;
        }

        var preload = Object.FindObjectOfType<PreloadingManagerCommon>();
        if (preload == null)
        {
            Debug.LogError("Couldn't find the preload manager.");
            loadingmanager.Unfade();
        }
        else
        {
            Debug.LogFormat("Loading the file {0}", saveId);
            var success = preload.LoadFile(saveId);
            if(!success)
                loadingmanager.Unfade();
        }

        Object.Destroy(helper.gameObject);

        yield break;
    }

}
