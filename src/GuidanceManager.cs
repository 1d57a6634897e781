/*
 * Keeps one persistent copy of the player's guidance state, read from global.pbvr in the config
 * directory. Awake destroys any later duplicate, so only the first instance loads the file and
 * Instance points at it. A record in the older GlobalProgressionData format is converted by
 * UpgradeGlobalData and written back as GlobalProgressionDataV2, so afterwards the file holds only
 * the newer form. When there is no file, the player counts as loading for the first time.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GuidanceManager : MonoBehaviour
{
    public static GuidanceManager Instance;
    public bool FirstLoad, foundOldSetting, confortChanged;
    public string TutorialsDone;
    public bool HadSearchTutorial;
    private bool fileUpgraded;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        Init();
    }

    private void Init()
    {
        string path = UnityToolbag.StandardPaths.configDirectory + "/global.pbvr";
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter { Binder = new SaveBinder() };
            FileStream file = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            GlobalProgressionDataV2 data;
            object loaded;
            // An empty file cannot be deserialized, so it is deleted and Init runs again; the
            // second pass finds no file and takes the first-load branch.
            if (file.Length > 0)
                loaded = bf.Deserialize(file);
            else
            {
                file.Close();
                File.Delete(path);
                Init();
                return;
            }
            // The old format is recognized by the loaded object's ToString text rather than a type
            // check; anything else is cast straight to V2, which throws if it is neither.
            if (loaded.ToString() == "GlobalProgressionData")
            {
                fileUpgraded = true;
                data = UpgradeGlobalData((GlobalProgressionData)loaded);
            }
            else
            {
                data = (GlobalProgressionDataV2)loaded;
            }
            FirstLoad = data.FirstLoad;
            TutorialsDone = data.tutorialsDone;
            HadSearchTutorial = data.hadFirstSearch;
            file.Close();

            if (fileUpgraded)
            {
                File.Delete(path);
                file = File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                bf.Serialize(file, data);
                file.Close();
            }
            
        }
        else
        {
            FirstLoad = true;
        }
    }

    #region upgrade
    /// <summary>
    /// hadFirstSearch takes this object's current HadSearchTutorial, since the old record has no
    /// such value.
    /// </summary>
    private GlobalProgressionDataV2 UpgradeGlobalData(GlobalProgressionData GPD)
    {
        GlobalProgressionDataV2 newGPD = new GlobalProgressionDataV2();
        newGPD.version = PlatformManager.version;
        newGPD.arcadeHighScore = GPD.arcadeHighScore;
        newGPD.FirstLoad = GPD.FirstLoad;
        newGPD.lastPrisonUnlockedID = GPD.lastPrisonUnlockedID;
        newGPD.tutorialsDone = string.Empty;
        newGPD.hadFirstSearch = HadSearchTutorial;
        // Each step appends one cumulative group: a count of 2 gives "Cigarette,Erotic
        // Letter,Rope,Hookah,Alcohol,Juice", 0 leaves it empty, and counts above 4 add nothing
        // past the fourth group.
        for (int i = 0; i < GPD.tutorialsDone; i++)
        {
            switch (i)
            {
                case 0:
                    newGPD.tutorialsDone += "Cigarette,Erotic Letter,Rope";
                    break;
                case 1:
                    newGPD.tutorialsDone += ",Hookah,Alcohol,Juice";
                    break;
                case 2:
                    newGPD.tutorialsDone += ",Cookie,Cake";
                    break;
                case 3:
                    newGPD.tutorialsDone += ",Knife,Erotic Sculpture,Creepy Bear";
                    break;
                default:
                    break;
            }
        }
        print("save upgraded succefully | Old tutorial done : " + GPD.tutorialsDone);
        return newGPD;
    }
    #endregion
}
