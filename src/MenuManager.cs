/*
 * Drives the main menu. Awake sets the menu's rendering look and applies saved options, and Start
 * reads unlock progress from global.pbvr. Each Load method changes scene through LoadingManager,
 * and most first spawn a LoadingDataCourier from LoadingDataPrefab that carries the DataToLoad for
 * the next scene. The shared loading flag is only ever set here, so once a load starts, every
 * guarded method refuses further requests. Level, sandbox and arcade entry also depend on
 * PrisonUnlock, the save-file count or the tutorials recorded by GuidanceManager.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Kino;

public class MenuManager : MonoBehaviour
{

    /// <summary>
    /// Indexed by level ID in LoadLevel; entry 1 is also used by FirstLoad.
    /// </summary>
    public DataToLoad[] BaseLevel = null;
    public GameObject LoadingDataPrefab;
    public BaseShaderValue StaticShaderValues;
    public static MenuManager Instance = null;
    /// <summary>
    /// Highest unlocked prison ID. Because it is static, it keeps its value across scenes and when
    /// no progress file exists.
    /// </summary>
    public static int PrisonUnlock;
    public int ArcadeHighScore;

    [HideInInspector]
    public bool loading = false;

    private void Awake()
    {
        Instance = this;
        FindObjectOfType<Kino.Contour>().fallOffDepth = 3.5f;
        FogManager.Fog = false;

        Option.FromAllFiles().ApplyAll();

        FindObjectOfType<JailWallManager>().Init();

        // Every registered camera, drawing shader and color suite is set to the menu look held in
        // StaticShaderValues.
        foreach (Camera cam in GameSystemScript.Cameras)
        {
            cam.backgroundColor = StaticShaderValues.background;
        }
        foreach (DrawingShader drawingShader in GameSystemScript.DrawingShaders)
        {
            drawingShader.MixFilter = 0;
            drawingShader.ApplyChange();
        }
        foreach (ColorSuite colorSuite in GameSystemScript.ColorSuites)
        {
            colorSuite.saturation = StaticShaderValues.Saturation;
            colorSuite._rCurve = StaticShaderValues.Red;
            colorSuite._gCurve = StaticShaderValues.Green;
            colorSuite._bCurve = StaticShaderValues.Blur;
            colorSuite._cCurve = StaticShaderValues.Combined;
            colorSuite.exposure = 1.5f;
        }
    }

    void Start()
    {
        LoadGlobalProgression();
    }

    public void LoadGlobalProgression()
    {
        string path = UnityToolbag.StandardPaths.configDirectory + "/global.pbvr";
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter { Binder = new SaveBinder() };
            using FileStream file = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            // The direct cast expects the V2 format, which GuidanceManager writes when it upgrades
            // an older file.
            GlobalProgressionDataV2 data = (GlobalProgressionDataV2)bf.Deserialize(file);
            PrisonUnlock = data.lastPrisonUnlockedID;
            ArcadeHighScore = data.arcadeHighScore;
            file.Close();
        }

        // This runs even without a progress file, so unlock displays start from whatever
        // PrisonUnlock already holds.
        LoadUnlockProgression[] loadUnlockProgression = FindObjectsOfType<LoadUnlockProgression>();
        for (int i = 0; i < loadUnlockProgression.Length; i++)
        {
            loadUnlockProgression[i].Init();
        }
    }

    public void LoadLevel(int ID)
    {
        // Starts only when no load is in progress, the save directory holds fewer than five files,
        // and the level ID is unlocked.
        if (loading == false && Directory.GetFiles(UnityToolbag.StandardPaths.saveDataDirectory).Length < 5 && PrisonUnlock >= ID)
        {
            GameObject courier = Instantiate(LoadingDataPrefab, Vector3.zero, Quaternion.identity);
            courier.GetComponent<LoadingDataCourier>().data = BaseLevel[ID];
            courier.GetComponent<LoadingDataCourier>().data.saveID = PreloadingManagerCommon.Instance.ReturnUnusedSaveID() + "";
            loading = true;
            string sceneToLoad;
            // IDs 1 to 4 map to their own prison scene. Any other ID, such as 0, gets a random
            // prison1 to prison4, because Random.Range excludes its integer upper bound. Level 1
            // also resets HadSearchTutorial.
            if (ID > 0 && ID < 5)
            {
                sceneToLoad = "prison" + ID;
                if (ID == 1)
                {
                    GuidanceManager.Instance.HadSearchTutorial = false;
                }
            }
            else
            {
                sceneToLoad = "prison" + Random.Range(1, 5);
            }
            LoadingManager.Instance.ChangeScene(sceneToLoad);
        }
    }

    public void loadTutorial()
    {
        // Requires at least one completed tutorial.
        if (loading == false && GuidanceManager.Instance.TutorialsDone.Length > 0)
        {
            loading = true;
            LoadingManager.Instance.ChangeScene("_TutorialSelection");
        }
    }

    public void loadOption()
    {
        if (loading == false)
        {
            loading = true;
            LoadingManager.Instance.ChangeScene("_Option");
        }
    }

    public void LoadSandbox()
    {
        // Sandbox needs the same save-slot limit as LoadLevel and needs prison 3 unlocked.
        if (loading == false && Directory.GetFiles(UnityToolbag.StandardPaths.saveDataDirectory).Length < 5 && PrisonUnlock >= 3)
        {
            loading = true;
            LoadingManager.Instance.ChangeScene("SandboxSelection");
        }
    }

    public void LoadArcade()
    {
        if (loading == false && GuidanceManager.Instance.TutorialsDone != string.Empty)
        {
            LoadingDataCourier courier = Instantiate(LoadingDataPrefab, Vector3.zero, Quaternion.identity).GetComponent<LoadingDataCourier>();
            courier.data = AdaptativeArcadeCarier.Instance.arcadeData;
            courier.data.saveID = PreloadingManagerCommon.Instance.ReturnUnusedSaveID() + "";
            courier.data.version = PlatformManager.version;
            loading = true;
            string sceneToLoad;
            // Prison 4 is allowed only when the play area exceeds 2.5 in both x and z; otherwise
            // the pick is among prison1 to prison3.
            if (JailWallManager.roomSizeWithHeight.x > 2.5f && JailWallManager.roomSizeWithHeight.z > 2.5f)
            {
                sceneToLoad = "prison" + Random.Range(1, 5);
            }
            else
            {
                sceneToLoad = "prison" + Random.Range(1, 4);
            }
            LoadingManager.Instance.ChangeScene(sceneToLoad);
        }
    }

    /// <summary>
    /// Starts the first session directly, with no loading check: it uses level 1 data, fixes the
    /// save ID to "0" and loads prison1.
    /// </summary>
    public void FirstLoad()
    {
        GameObject courierObject = Instantiate(LoadingDataPrefab, Vector3.zero, Quaternion.identity);
        LoadingDataCourier courier = courierObject.GetComponent<LoadingDataCourier>();
        courier.data = BaseLevel[1];
        courier.data.saveID = "0";
        courier.data.version = PlatformManager.version;
        LoadingManager.Instance.ChangeScene("prison1");
    }

    public void LoadSave(DataToLoad datapkg)
    {
        if (loading == false)
        {
            GameObject courierObject = Instantiate(LoadingDataPrefab, Vector3.zero, Quaternion.identity);
            LoadingDataCourier courier = courierObject.GetComponent<LoadingDataCourier>();
            courier.data = datapkg;
            loading = true;
            // GameMode must hold at least two comma-separated fields, with the prison ID as an
            // integer in the second. For "x,3" the scene is prison3, while an ID outside 1 to 4
            // picks a random prison.
            string[] parameters = datapkg.GameMode.Split(',');
            int prisonId = int.Parse(parameters[1]);
            string sceneToLoad;
            if (prisonId > 0 && prisonId < 5)
            {
                sceneToLoad = "prison" + prisonId;
            }
            else
            {
                sceneToLoad = "prison" + Random.Range(1, 5);
            }
            LoadingManager.Instance.ChangeScene(sceneToLoad);
        }
    }

}
