/*
 * Writes the game state to binary files through abstract storage members (paths, read and write
 * streams, an existence check, delete) that a subclass supplies. SaveData checks the mode, gathers
 * object, furniture and container records plus metadata, game mode, system and progression
 * sections into private fields, and WriteFinalData bundles them into one SaveDataV2 that
 * BinaryFormatter writes to the slot file. SaveGlobalProgression merges a fresh progression record
 * with the one on disk, keeping the larger unlocked prison ID and arcade high score. Score data is
 * written on each prison score update and again when the component is destroyed.
 */
using Facepunch.Steamworks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public abstract class SaveManagerCommon : MonoBehaviour
{
    /// <summary>
    /// Set only by Init, so Init must run before any caller uses Instance.
    /// </summary>
    public static SaveManagerCommon Instance;

    /// <summary>
    /// Staging fields for the section builders called by SaveData; WriteFinalData reads them, so
    /// they must be filled first, and each SaveData call replaces them.
    /// </summary>
    private MetaData metaDataToSave;
    private GameModeData gameModeDataToSave;
    private GameSystemData gameSystemDataToSave;
    private ProgressionData progressionDataToSave;
    private List<ObjectData> objectsToSave;
    private List<MeubleData> meublesToSave;
    private List<ContainerData> containersToSave;

    /// <summary>
    /// saveIDToSave picks the slot path through GetSaveIDPath and is also stored in the metadata;
    /// an empty SaveName makes GenerateMetaData build a random name.
    /// </summary>
    [HideInInspector] public int saveIDToSave;
    [HideInInspector] public string SaveName;
    /// <summary>
    /// Every path and stream used by this class goes through these members, so where files live and
    /// how streams open is decided by the subclass.
    /// </summary>
    abstract public string ConfigDirectoryPath { get; }    
    abstract public string GlobalConfigPath { get; }
    abstract public string GetSaveIDPath(int saveIDToSave);
    abstract public Stream GetReadStream(string path);
    abstract public Stream GetWriteStream(string path);
    abstract public bool Exists(string path);
    abstract public void Delete(string path);

    public void Init()
    {
        Instance = this;
    }

    public void OnDestroy()
    {
        // Writes the shared score record when the component is destroyed; a null record is skipped
        // by SaveScoreData.
        SaveScoreData(GlobalScoreData.Instance);
    }

    public void UpdatePrisonScore(string prisonName, int[] stats)
    {
        var data = GlobalScoreData.Instance;

        // SelectBestStats decides which stats are kept for this prison name; the result adds or
        // overwrites the entry, then the whole record is written.
        data.BestPlayerGoal[prisonName] = data.SelectBestStats(prisonName, stats);
        SaveScoreData(data);
    }

    public void SaveScoreData(GlobalScoreData data)
    {
        if (data == null)
            return;

        var formatter = new BinaryFormatter();
        // The score file lives in the config directory, not among the save slots.
        string saveFilePath = this.ConfigDirectoryPath + "/score.pbvr";

        // Any exception while opening or writing is logged instead of thrown, so score saving
        // never aborts OnDestroy or a score update.
        try
        {
            using (var saveFile = GetWriteStream(saveFilePath))
            {
                formatter.Serialize(saveFile, data);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void SaveGlobalProgression()
    {
        string saveFilePath = this.GlobalConfigPath;

        // One formatter with SaveBinder both reads the old file and writes the new one, so both
        // directions resolve types the same way.
        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };

        // FirstLoad is always written as false; the other fields come from the running game.
        GlobalProgressionDataV2 currentData = new GlobalProgressionDataV2()
        {
            version = PlatformManager.version,
            tutorialsDone = GuidanceManager.Instance.TutorialsDone,
            FirstLoad = false,
            hadFirstSearch = GuidanceManager.Instance.HadSearchTutorial,
            lastPrisonUnlockedID = GetPrisonUnlockedID(),
            arcadeHighScore = GetArcadeHighScore()
        };

        // When a file exists, the larger stored values win: a stored prison ID of 3 against a
        // current 1 keeps 3, and arcade mode, where GetPrisonUnlockedID returns 0, cannot lower
        // it.
        if (Exists(saveFilePath))
        {
            GlobalProgressionDataV2 loadedData = null;
            using (var saveFile = GetReadStream(saveFilePath))
            {
                loadedData = (GlobalProgressionDataV2)formatter.Deserialize(saveFile);
            }
            
            currentData.lastPrisonUnlockedID = Math.Max(loadedData.lastPrisonUnlockedID, currentData.lastPrisonUnlockedID);
            currentData.arcadeHighScore      = Math.Max(loadedData.arcadeHighScore, currentData.arcadeHighScore);
            // The old file is deleted before a write stream is opened on the same path.
            Delete(saveFilePath);
        }

        using (var saveFile = GetWriteStream(saveFilePath))
        {
            formatter.Serialize(saveFile, currentData);
        }
    }

    public void SaveData()
    {
        // Arcade runs and one-shot tutorials write no slot file and show no save feedback.
        if (GameSystemScript.Instance.ArcadeMode || GameSystemScript.Instance.tutorialManager.OneShot)
            return;
            
        string saveFilePath = GetSaveIDPath(saveIDToSave);

        GameSystemScript.AnalyticsTime();
        // SaveObjectsData refills the object, furniture and container lists; every builder must
        // finish before WriteFinalData reads the staged fields.
        SaveObjectsData();
        metaDataToSave = GenerateMetaData();
        gameModeDataToSave = SaveGameModeData();
        gameSystemDataToSave = SaveGameSystemData();
        progressionDataToSave = SaveProgressionData();

        SaveDataV2 saveData = WriteFinalData();

        // An existing slot file is deleted before the write stream is opened on it.
        if (Exists(saveFilePath))
        {
            Delete(saveFilePath);
        }

        BinaryFormatter formatter = new BinaryFormatter();
        using (var stream = GetWriteStream(saveFilePath))
        {
            formatter.Serialize(stream, saveData);
        }

        SaveAnimationManager.Instance.ShowFeedback();
    }

    /// <summary>
    /// Returns 0 in arcade mode or when no TabReader instance exists, otherwise the reader's
    /// current prison ID.
    /// </summary>
    private int GetPrisonUnlockedID()
    {
        TabReader reader = TabReader.Instance;
        int pID = 0;

        if (GameSystemScript.Instance.ArcadeMode)
            return pID;

        pID = (reader != null) ? reader.prisonID : pID;

        return pID;
    }

    private int GetArcadeHighScore()
    {
        return GameSystemScript.Instance.arcadeScore;
    }

    private GameModeData SaveGameModeData()
    {
        GameModeData data = new GameModeData();

        // Sandbox takes precedence; otherwise a tutorial gives "NewPrison", an old tab gives
        // lowercase "normal", and the rest give "Normal", so code comparing these strings must
        // keep the case.
        if (GameSystemScript.Instance.SandboxMode)
            data.gameMode = "Sandbox";
        else if (TabReader.Instance.oldTabUsed && !GameSystemScript.Instance.isTutorial)
            data.gameMode = "normal";
        else if (!GameSystemScript.Instance.isTutorial)
            data.gameMode = "Normal";
        else
            data.gameMode = "NewPrison";

        // The prison ID is read from the first TabReader found in the scene, not from
        // TabReader.Instance used above.
        data.prisonID = FindObjectOfType<TabReader>().prisonID.ToString();
        return data;
    }

    private GameSystemData SaveGameSystemData()
    {
        GameSystemData data = new GameSystemData();

        // Each Pack call stores two values in one field, the pair named by the packer, so loading
        // must unpack with the same packer to get both back.
        data.daysPassed = GameSystemData.daysPassed_stat1_Packer.Pack(GameSystemScript.Instance.daysPassed, GameSystemScript.Statistique.Stat1);
        data.laDate = GameSystemData.laDate_stat2_Packer.Pack(GameSystemScript.Instance.laDate, GameSystemScript.Statistique.Stat2);
        data.jour = GameSystemData.jour_stat3_Packer.Pack(GameSystemScript.Instance.jour, GameSystemScript.Statistique.Stat3);
        data.mois = GameSystemData.mois_dayMax_Packer.Pack(GameSystemScript.Instance.mois, GameSystemScript.Instance.dayMax);

        // Adds whole seconds since the last interval start to the played total and restarts the
        // interval, so repeated saves do not count time twice; a start of 100.0 and a time of
        // 165.7 add 65 and set the start to 165.7.
        float temps = Time.time;
        GameSystemScript.Instance.secondesJouées += (int)(temps - GameSystemScript.Instance.tempsDépart);
        GameSystemScript.Instance.tempsDépart = temps;

        data.leMoisCommenceUn = GameSystemData.leMoisCommenceUn_secondesJouées_Packer.Pack(GameSystemScript.Instance.leMoisCommenceUn, GameSystemScript.Instance.secondesJouées);

        data.traderPassed = CrowdManager.Instance.traderPassed;
        data.FirstLoad = GameSystemScript.Instance.FirstDay;

        return data;
    }

    private ProgressionData SaveProgressionData()
    {
        ProgressionData data = new ProgressionData();

        // Both ID arrays are sized to the current job counts before they are filled.
        data.actualJobsID = new int[DealerDatabase.Instance.ActualJobs.Count];
        data.jobsID = new int[DealerDatabase.Instance.Jobs.Count];
        data.ressourcesOffreDemande = GameSystemScript.Instance.ressourcesOffreDemande.ToArray();
        data.repLevel = ProgressionData.repLevel_stat4_Packer.Pack(DealerDatabase.Instance.RepLvl, GameSystemScript.Statistique.Stat4);
        data.actualTier = DealerDatabase.Instance.actualTier;


        for (int i = 0; i < DealerDatabase.Instance.ActualJobs.Count; i++)
        {
            data.actualJobsID[i] = DealerDatabase.Instance.ActualJobs[i].ID;
        }

        // Outside sandbox, jobsID holds each job's ID; in sandbox it instead holds maxTier, the
        // current jobs, the starter pack and the general store serialized in that order, each
        // buffer byte widened to one int, so a loader must narrow the ints back to bytes and
        // deserialize in the same order.
        if (!GameSystemScript.Instance.SandboxMode)
        {
            for (int i = 0; i < DealerDatabase.Instance.Jobs.Count; i++)
            {
                data.jobsID[i] = DealerDatabase.Instance.Jobs[i].ID;
            }
        }
        else
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, DealerDatabase.Instance.maxTier);
                formatter.Serialize(stream, DealerDatabase.Instance.ActualJobs.ToArray());
                formatter.Serialize(stream, GameSystemScript.Instance.SandboxStarterPack);
                formatter.Serialize(stream, GameSystemScript.Instance.GeneralStore);
                data.jobsID = stream.GetBuffer().Select(i => (int)i).ToArray();
            }
        }

        return data;
    }

    /// <summary>
    /// Walks active pooled objects of the Object cluster, then those of the Meuble cluster,
    /// rebuilding all three lists from scratch.
    /// </summary>
    private void SaveObjectsData()
    {
        objectsToSave = new List<ObjectData>();
        meublesToSave = new List<MeubleData>();
        containersToSave = new List<ContainerData>();

        // Sauver les objets sur le sol.
        foreach (SpawnableObject obj in PoolingManager.Pool.GetActiveObjectCluster(Clusters.Object))
        {
            if (obj == null)
                continue;

            ObjectData objectData = new ObjectData();

            Ressource ressourceScript = obj.GetComponent<Ressource>();
            DetectableObject detecObject = obj.GetComponentInChildren<DetectableObject>();
            MainCraftScript mainCraftScript = obj.GetComponent<MainCraftScript>();
            TutorialLoader tutorialLoader = obj.GetComponent<TutorialLoader>();

            // The craft type comes from MainCraftScript first, then TutorialLoader, then
            // Ressource; only MainCraftScript also supplies a creation day.
            if (mainCraftScript != null)
            {
                objectData.craftType = mainCraftScript.Type;
                objectData.DayCreated = mainCraftScript.DayCreated;
            }
            else if (tutorialLoader != null) 
            {
                objectData.craftType = tutorialLoader.tutorialToLoad;
            }
            else if (ressourceScript != null)
            {
                objectData.craftType = ressourceScript.Type;
            }

            // Containers are recorded by SaveContainerData and are left out of the object list.
            if (ressourceScript.Type == "Container")
            {
                SaveContainerData(obj);
            }
            else
            { 
                objectData.spawnableID = obj.ID;
                // A hidden object stores its offset in world units from the furniture owning the
                // hideout's rigidbody, looked up on the body and then on its parent; otherwise
                // meubleID "0" marks a position divided by room size, so an object 2.5 units along
                // x from the origin in a room 5 wide stores 0.5.
                if (detecObject != null && detecObject.isHidden)
                {
                    Meuble m = detecObject.Hideout.attachedRigidbody.GetComponent<Meuble>();
                    if(m == null)
                    {
                        m = detecObject.Hideout.attachedRigidbody.transform.parent.GetComponent<Meuble>();
                    }
                    if (m == null)
                    {
                        objectData.meubleID = "0";
                        Vector3 position = obj.transform.position - JailWallManager.origin;
                        objectData.posX = position.x / JailWallManager.roomSizeWithHeight.x;
                        objectData.posY = position.y / JailWallManager.roomSizeWithHeight.y;
                        objectData.posZ = position.z / JailWallManager.roomSizeWithHeight.z;
                    }
                    else
                    {
                        objectData.meubleID = m.ID + string.Empty;
                        Vector3 position = obj.transform.position - m.transform.position;
                        objectData.posX = position.x;
                        objectData.posY = position.y;
                        objectData.posZ = position.z;
                    }
                }
                else
                {
                    objectData.meubleID = "0";
                    Vector3 position = obj.transform.position - JailWallManager.origin;
                    objectData.posX = position.x / JailWallManager.roomSizeWithHeight.x;
                    objectData.posY = position.y / JailWallManager.roomSizeWithHeight.y;
                    objectData.posZ = position.z / JailWallManager.roomSizeWithHeight.z;
                }
                // Rotations are stored as world Euler angles in degrees in every branch.
                objectData.rotX = obj.transform.rotation.eulerAngles.x;
                objectData.rotY = obj.transform.rotation.eulerAngles.y;
                objectData.rotZ = obj.transform.rotation.eulerAngles.z;
                objectData.capacity = ressourceScript.capacity;

                objectsToSave.Add(objectData);
            }
        }

        // Sauver les meubles sur le sol.
        foreach (SpawnableObject obj in PoolingManager.Pool.GetActiveObjectCluster(Clusters.Meuble))
        {
            if (obj == null)
                continue;

            // Furniture positions are always room-relative ratios, using the same division by room
            // size as loose objects.
            MeubleData meubleData = new MeubleData();

            Meuble meubleScript = obj.GetComponent<Meuble>();

            if (meubleScript != null)
            {
                meubleData.meubleType = meubleScript.type;
                meubleData.stateID = meubleScript.ID.ToString();
                // The box flag is stored as the string "isBox" or "Meuble", and the check below
                // compares against that exact text.
                meubleData.isBox = meubleScript.isBox ? "isBox" : "Meuble";
            }

            Vector3 position = obj.transform.position - JailWallManager.origin;
            meubleData.posRatioX = position.x / JailWallManager.roomSizeWithHeight.x;
            meubleData.posRatioY = position.y / JailWallManager.roomSizeWithHeight.y;
            meubleData.posRatioZ = position.z / JailWallManager.roomSizeWithHeight.z;
            meubleData.rotX = obj.transform.rotation.eulerAngles.x;
            meubleData.rotY = obj.transform.rotation.eulerAngles.y;
            meubleData.rotZ = obj.transform.rotation.eulerAngles.z;

            // Only non-box furniture records its joined objects, with positions and angles local
            // to the furniture; boxes get an empty array.
            if (meubleData.isBox == "Meuble")
            {
                meubleData.joinedObjects = new JoinedObjectData[meubleScript.JoinedObject.Length];
                for (int i = 0; i < meubleScript.JoinedObject.Length; i++)
                {
                    JoinedObjectData joinedObject = new JoinedObjectData();
                    joinedObject.posX = meubleScript.JoinedObject[i].transform.localPosition.x;
                    joinedObject.posY = meubleScript.JoinedObject[i].transform.localPosition.y;
                    joinedObject.posZ = meubleScript.JoinedObject[i].transform.localPosition.z;
                    joinedObject.rotX = meubleScript.JoinedObject[i].transform.localEulerAngles.x;
                    joinedObject.rotY = meubleScript.JoinedObject[i].transform.localEulerAngles.y;
                    joinedObject.rotZ = meubleScript.JoinedObject[i].transform.localEulerAngles.z;
                    meubleData.joinedObjects[i] = joinedObject;
                }
            }
            else
            {
                meubleData.joinedObjects = new JoinedObjectData[0];
            }

            // The seed is taken from the furniture's Ressource component and saved with the
            // record.
            meubleData.seed = obj.GetComponent<Ressource>().seed;

            meublesToSave.Add(meubleData);
        }
    }

    /// <summary>
    /// Uses the same placement rule as hidden objects, plus the stocked type and the box capacity
    /// as a string, and adds the record to containersToSave.
    /// </summary>
    private void SaveContainerData(SpawnableObject obj)
    {
        ContainerData dataToSave = new ContainerData();
        Ressource ressourceScript = obj.GetComponent<Ressource>();
        DetectableObject detecObject = obj.GetComponentInChildren<DetectableObject>();

        if (ressourceScript != null)
        {
            dataToSave.craftType = ressourceScript.Type;
        }

        BoxScript boxScript = obj.GetComponent<BoxScript>();
        dataToSave.typeToStock = boxScript.TypeToStock;
        dataToSave.qty = boxScript.capacity.ToString();
        dataToSave.spawnableID = obj.ID;

        Meuble m = null;
        if (detecObject != null && detecObject.isHidden)
        {
            m = detecObject.Hideout.attachedRigidbody.GetComponent<Meuble>();
            if (m == null)
            {
                m = detecObject.Hideout.attachedRigidbody.transform.parent.GetComponent<Meuble>();
            }
        }

        if (m != null)
        {
            dataToSave.meubleID = m.ID + string.Empty;
            Vector3 position = obj.transform.position - m.transform.position;
            dataToSave.posX = position.x;
            dataToSave.posY = position.y;
            dataToSave.posZ = position.z;
        }
        else
        {
            dataToSave.meubleID = "0";
            Vector3 position = obj.transform.position - JailWallManager.origin;
            dataToSave.posX = position.x / JailWallManager.roomSizeWithHeight.x;
            dataToSave.posY = position.y / JailWallManager.roomSizeWithHeight.y;
            dataToSave.posZ = position.z / JailWallManager.roomSizeWithHeight.z;
        }
        dataToSave.rotX = obj.transform.rotation.eulerAngles.x;
        dataToSave.rotY = obj.transform.rotation.eulerAngles.y;
        dataToSave.rotZ = obj.transform.rotation.eulerAngles.z;
        containersToSave.Add(dataToSave);
    }

    private MetaData GenerateMetaData()
    {
        MetaData metaData = new MetaData();

        metaData.saveID = saveIDToSave;
        // The save time is the local clock at the moment the metadata is built.
        metaData.saveDateTime = System.DateTime.Now;
        // An empty SaveName yields a generated name shaped as first name, the aka name in single
        // quotes, then last name.
        if (SaveName.Length == 0)
        {
            metaData.name = GameSystemScript.Instance.NameGenerator.GetFirstName() + " '" + GameSystemScript.Instance.NameGenerator.GetAkaName() + "' " + GameSystemScript.Instance.NameGenerator.GetLastName();
        }
        else
        {
            metaData.name = SaveName;
        }
        return metaData;
    }

    private SaveDataV2 WriteFinalData()
    {
        // Bundles the staged sections at the moment of the call; SaveData serializes the result
        // right away.
        return new SaveDataV2
        {
            version = PlatformManager.version,
            metaData = metaDataToSave,
            gameModeData = gameModeDataToSave,
            gameSystemData = gameSystemDataToSave,
            progressionData = progressionDataToSave,
            ObjectsToSave = objectsToSave,
            MeublesToSave = meublesToSave,
            ContainersToSave = containersToSave
        };
    }
}
