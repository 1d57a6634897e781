/*
 * A persistent singleton that changes scenes behind a two-second fade and keeps scenes prepared
 * through SceneLoader. On Start it prepares the calibration scene or the main menu, depending on
 * the guidance flags. ChangeScene ignores requests while a change is running. FadeNLoad fades out,
 * clears the active pool, activates the prepared scene and waits for it. It then preloads four
 * prisons and the main menu one per frame, clears the loading flag and fades back in unless
 * stayFaded is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.XR;

using Jalvafen;
using Jalvafen.Contrepoids;

public class LoadingManager : MonoBehaviour
{
    public static LoadingManager Instance;
    bool loading = false;
    public bool IsLoading { get { return loading; } }
    public string CalibrationScene { get { return "StandingChoiceMenu"; } }
    private void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start() {
        PreloadPrison(NextSceneFromLoading());
    }

    private string NextSceneFromLoading() {
        if (GuidanceManager.Instance.FirstLoad || GuidanceManager.Instance.foundOldSetting) {
            return CalibrationScene;
        }
        return "_MainMenu";
    }

    public void LoadMenuFormLoadingScene() {

        ChangeScene(NextSceneFromLoading());
    }

    public void ChangeScene(string scene) {
        if (!loading)
        {
            StartCoroutine(FadeNLoad(scene));
        }
    }

    public IEnumerator FadeNLoad(string scene, bool stayFaded = false) {
        // The flag is set first, so ChangeScene calls made during the fade start no second
        // coroutine.
        loading = true;
        FadeManager.Instance.StartFade(0, 2, "SceneChange", false);
        yield return new WaitForSeconds(2);

        PoolingManager.ClearActivePool();

        SceneLoader.SceneInformations loadingScene = PreloadPrison(scene);
        loadingScene.SetActive();

        while (!loadingScene.IsActive) { //Attends que la scene est charger
            yield return null;
        }
        StartCoroutine(PreloadPrisons());

        yield return new WaitForSeconds(0.2f);
        loading = false;
        if (!stayFaded) {
            Unfade();
            yield return new WaitForSeconds(2);
        }
    }

    public void Unfade() {
        FadeManager.Instance.KeepOnlyFade("SceneChange");
        FadeManager.Instance.StartFade(1, 2, "SceneChange", false);
    }

    IEnumerator PreloadPrisons() {

        PreloadPrison("prison1");
        yield return null;
        PreloadPrison("prison2");
        yield return null;
        PreloadPrison("prison3");
        yield return null;
        PreloadPrison("prison4");
        yield return null;
        PreloadPrison("_MainMenu");

    }

    SceneLoader.SceneInformations PreloadPrison(string name) {
        SceneLoader.SceneInformations prep = SceneLoader.PrepareSceneOnce(name);
        // Each prepared scene is flagged to be destroyed after its first deactivation.
        prep.destroyAfterFirstDesactivation = true;
        return prep;
    }


}
