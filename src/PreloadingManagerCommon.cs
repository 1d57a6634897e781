/*
 * Reads binary save files through abstract storage members that each subclass supplies, lays out
 * one physical file object per save above a desk, and turns a chosen save into a DataToLoad
 * package handed to MenuManager. Start runs InstantiatePhysicalFiles, which first calls
 * FetchSaveFiles; that call fills saveFiles and rewrites any old SaveData file as SaveDataV2.
 * LoadFile and DeleteSaveFile scan saveFiles, so FetchSaveFiles must have run before them.
 * LoadFile starts the PreLoading coroutine, which fills the shared dataPackage field across
 * several frames and then hands it on. Every deserialization uses a BinaryFormatter with a
 * SaveBinder.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public abstract class PreloadingManagerCommon : MonoBehaviour
{
    #region Variables&Properties
    /// <summary>
    /// Replaced by LoadFile on each matching save and filled by the Preload methods; those methods
    /// assume it exists, and two of them write into its Statistique, which PreLoading creates
    /// first.
    /// </summary>
    private DataToLoad dataPackage;
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one other code reaches.
    /// </summary>
    public static PreloadingManagerCommon Instance;
    private JobReader _jobReader;
    public GameObject physicalFilePrefab;
    public GameObject basicDesk;
    public TextAsset GlobalScoreGoal;

    /// <summary>
    /// Storage operations supplied per platform; paths returned by GetDirectoryFiles are passed
    /// straight back to Exists, GetReadStream and Delete.
    /// </summary>
    public abstract string ConfigDirectoryPath { get;}
	public abstract string SavesDirectoryPath { get; }
    public abstract Stream GetReadStream(string path);
	public abstract Stream GetWriteStream(string path);
	public abstract string[] GetDirectoryFiles(string path);
	public abstract bool Exists(string path);
	public abstract void Delete(string path);

	/// <summary>
	/// Null until FetchSaveFiles runs; it also lists empty or unreadable files, which later scans
	/// skip.
	/// </summary>
	public string[] saveFiles;

    public System.Collections.Generic.List<GameObject> physicalFiles;
    /// <summary>
    /// When true, Start skips building physical files, leaving saveFiles unset.
    /// </summary>
    public bool OnlyPreloadGlobalScore = false;
    #endregion Variables&Properties

    #region Unity functions
    private void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        _jobReader = GetComponent<JobReader>();
		GlobalScoreData currentData = GlobalScoreData.Instance;
        if (!OnlyPreloadGlobalScore)
            StartCoroutine(InstantiatePhysicalFiles());
    }
    #endregion Unity functions

	/// <summary>
	/// Reads score.pbvr under the config directory and merges it with GlobalScoreGoal through the
	/// constructor; a missing file or any exception yields data built from the goal asset alone.
	/// </summary>
	public GlobalScoreData LoadScoreData()
	{
		BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };
		string destination = ConfigDirectoryPath + "/score.pbvr";
        GlobalScoreData result;
		try
        {
            if(Exists(destination))
            {
			    using(Stream reader = GetReadStream(destination))
			    {
					result = (GlobalScoreData)formatter.Deserialize(reader);
			    }
				result = new GlobalScoreData(GlobalScoreGoal,result);
			}
			else{
				result = new GlobalScoreData (GlobalScoreGoal);
			}
		}
		catch(System.Exception e)
		{
			Debug.LogException(e);
			result = new GlobalScoreData(GlobalScoreGoal);
		}

		return result;
	}

    /// <summary>
    /// The first yield defers work by one frame; after that each file costs one frame plus a 0.1
    /// second wait.
    /// </summary>
    public IEnumerator InstantiatePhysicalFiles()
    {
        yield return null;
        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };

        FetchSaveFiles();
        // Example: a desk at (0,0,0) puts the first file at (0.3,1.1,0.2) and the second at
        // (0.3,1.2,0.2), since pos rises 0.1 before each instantiation.
        Vector3 pos = basicDesk.transform.position + new Vector3(0.3f, 1, 0.2f);
        foreach (string file in saveFiles)
        {
            yield return null;
            if (Exists(file))
            {
				using(Stream reader = GetReadStream(file))
				{
					// Empty files produce no object and do not raise the stack position.
					if(reader.Length>0){
						SaveDataV2 sd;
						try{
							sd = (SaveDataV2)formatter.Deserialize(reader);
						}
						catch{
							Debug.LogError("Error: PreloadingManagerCommon.InstantiatePhysicalFiles.A");
						// Leaving through continue still disposes the stream via the using block.
						continue;
						}

						pos += Vector3.up * 0.1f;
						GameObject newFile = Instantiate(physicalFilePrefab, pos, Quaternion.Euler(0, 90, 0));

						var pfl = newFile.GetComponent<PhysicalSaveLoader>();

						// The saveID stored here is the key LoadFile and DeleteSaveFile match
						// against.
						pfl.saveID = sd.metaData.saveID;

						// Money is the sum of capacity over objects whose craftType is exactly
						// "Money"; two such objects of 50 and 20 show "70". The max tier call
						// passes true when the version is "1.0.3", the value UpgradeSaveData
						// stamps.
						var moneyamount = 0;
						for (int i = 0; i < sd.ObjectsToSave.Count; ++i)
							if ("Money" == sd.ObjectsToSave[i].craftType)
								moneyamount += sd.ObjectsToSave[i].capacity;

						// On met les infos sur le fichier physique
						pfl.SetupPhysicalFile(sd.metaData.saveDateTime.ToShortDateString() + " " + sd.metaData.saveDateTime.ToShortTimeString(), // dates
															sd.metaData.name, // save name
															sd.gameSystemData.DaysPassed.ToString(), // Days passed
															moneyamount.ToString(), // money
															sd.progressionData.actualTier, // indice rang
															_jobReader.GetMaxTier(int.Parse(sd.gameModeData.prisonID),sd.version=="1.0.3"), // Max rang
															IsSandboxFromGameMode(sd.gameModeData.gameMode), // Created from sandbox
															GetPrisonId(sd.gameModeData.prisonID),false);

					}
				}
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

	/// <summary>
	/// int.Parse throws on null or non-numeric text.
	/// </summary>
	public static int GetPrisonId(string prisonIdString){
		return int.Parse(prisonIdString);
	}

	/// <summary>
	/// Only the first comma field is compared, ignoring case: "Sandbox,3" gives true, "NewPrison"
	/// gives false.
	/// </summary>
	public static bool IsSandboxFromGameMode(string gamemode){
		string [] gmsplit = gamemode.Split(',');
		return (0==string.Compare(gmsplit[0],"sandbox",true));
	}

    /// <summary>
    /// Copies each section reference into the new object and stamps version "1.0.3"; no section is
    /// converted.
    /// </summary>
    private SaveDataV2 UpgradeSaveData(SaveData sd)
    {
		SaveDataV2 result = new SaveDataV2();
		result.version = "1.0.3";
        result.metaData = sd.metaData;
        result.gameModeData = sd.gameModeData;
        result.gameSystemData = sd.gameSystemData;
        result.progressionData = sd.progressionData;
        result.ObjectsToSave = sd.ObjectsToSave;
        result.MeublesToSave = sd.MeublesToSave;
        result.ContainersToSave = sd.ContainersToSave;

        print("save "+result.metaData.saveID +" upgraded succefully");
		return result;
    }

    /// <summary>
    /// Deserializes every listed file; empty or unreadable ones are closed and skipped but stay in
    /// saveFiles.
    /// </summary>
    public void FetchSaveFiles()
    {
        string SaveString = string.Empty;

        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };

		saveFiles = GetDirectoryFiles(SavesDirectoryPath);

        for (int i = 0; i < saveFiles.Length; ++i)
        {
            if (Exists(saveFiles[i]))
            {
				bool needSaving = false;
				Stream SaveFile = GetReadStream(saveFiles[i]);
                object data = null;

				bool isValidFile = false;

				if(SaveFile.Length>0)
				{
					try
					{
                    	data = formatter.Deserialize(SaveFile);
						isValidFile = true;
					}
					catch
					{
						Debug.LogError("Error: PreloadingManagerCommon.FetchSaveFiles.A");
					}
				}
				if(!isValidFile)
				{	
					try
					{
						SaveFile.Close();
					} catch
					{
						Debug.LogError("Error: PreloadingManagerCommon.FetchSaveFiles.B");
					}
					continue;
				}


                SaveDataV2 sd;
                // Tells the old format apart by the object's ToString result; anything else is
                // cast straight to SaveDataV2.
                if (data.ToString() == "SaveData")
                {
					needSaving = true;
                    sd = UpgradeSaveData((SaveData)data);
                }
                else
					sd = (SaveDataV2)data;

                SaveString += saveFiles[i] + "\n saveID:" + sd.metaData.saveID + "\n\n";
                // The read stream is closed before the same path is deleted and rewritten in the
                // newer format.
                SaveFile.Close();
				if(needSaving)
				{
					Delete(saveFiles[i]);
					using(SaveFile = GetWriteStream(saveFiles[i]))
						formatter.Serialize(SaveFile, sd);
				}
            }
        }
    }

    /// <summary>
    /// Does not stop at a match: each file whose saveID matches starts its own PreLoading and
    /// replaces dataPackage. Returns true if any matched, before the coroutine has finished.
    /// </summary>
    public bool LoadFile(int saveID)
    {
        bool result = false;
        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };
        foreach (string file in saveFiles)
        {
            if (Exists(file))
            {
                Stream stream = GetReadStream(file); 

                SaveDataV2 loadData;
                try
                {
                    loadData = (SaveDataV2)formatter.Deserialize(stream);
                }
                catch
                {
                    stream.Close();
                    continue;
                }

                if (loadData.metaData.saveID == saveID)
                {
                    dataPackage = new DataToLoad();

                    StartCoroutine(PreLoading(loadData));
                    result = true;
                }

                stream.Close();
            }
            else
            {
                Debug.LogWarningFormat("Cannot find save file {0} (LoadFile)", file);
            }
        }
        return result;
    }

    #region Preloading
    /// <summary>
    /// Order matters: Statistique must exist before the system and progression steps write Stat1 to
    /// Stat4. Each yield gives a frame, so the package reaches MenuManager about five frames after
    /// the call.
    /// </summary>
    public IEnumerator PreLoading(SaveDataV2 loadingData)
    {
        //store the save name
        dataPackage.SaveName = loadingData.metaData.name;

		// store the version
		dataPackage.version = loadingData.version;

        //read the game mode and delete the tuto if it is already done
        PreloadGameModeData(loadingData.gameModeData);
        yield return 0;

        // stock the save ID
        dataPackage.saveID = loadingData.metaData.saveID.ToString();

        // create the stat throw score package
        dataPackage.Statistique = new StatistiqueData();
        PreloadGameSystemData(loadingData.gameSystemData);
        yield return 0;

        // what job to start with
        PreloadProgressionData(loadingData.progressionData);    
        yield return 0;

        // what objects need to be placed in the game scene
        PreloadObjects(loadingData.ObjectsToSave, loadingData.ContainersToSave);
        yield return 0;

        // what meuble and what are they to stock
        PreloadMeubles(loadingData.MeublesToSave);
        yield return 0;

        // send data to menuManager to start the scene reload
        MenuManager.Instance.LoadSave(dataPackage);
    }

    /// <summary>
    /// Example with prisonID "2": "NewPrison" becomes "New,2,Tutorial,2"; any other mode such as
    /// "Sandbox" becomes "Sandbox,2,skipTutorial,0".
    /// </summary>
    public void PreloadGameModeData(GameModeData loadData)
    {
        if (loadData.gameMode == "NewPrison")
            dataPackage.GameMode = "New" + "," + loadData.prisonID + "," + "Tutorial" + "," + loadData.prisonID;
        else
            dataPackage.GameMode = loadData.gameMode + "," + loadData.prisonID + "," + "skipTutorial" +","+ 0;
    }

    /// <summary>
    /// Each stored field holds two packed values; Unpack splits it into the game value kept in the
    /// package and a statistic or second value.
    /// </summary>
    public void PreloadGameSystemData(GameSystemData loadData)
    {

        GameSystemData.daysPassed_stat1_Packer.Unpack(loadData.daysPassed, out dataPackage.daysPassed, out int stat1);
        dataPackage.Statistique.Stat1 = stat1;

        GameSystemData.laDate_stat2_Packer.Unpack(loadData.laDate, out dataPackage.laDate, out int stat2);
        dataPackage.Statistique.Stat2 = stat2;

        GameSystemData.jour_stat3_Packer.Unpack(loadData.jour, out dataPackage.jour, out int stat3);
        dataPackage.Statistique.Stat3 = stat3;

        // The month field also carries dayMax, and the next one carries seconds played.
        GameSystemData.mois_dayMax_Packer.Unpack(loadData.mois, out dataPackage.mois, out dataPackage.dayMax);

        GameSystemData.leMoisCommenceUn_secondesJouées_Packer.Unpack(loadData.leMoisCommenceUn, out dataPackage.leMoisCommenceUn, out dataPackage.secondesJouées);
        
        dataPackage.traderPassed = loadData.traderPassed;
		dataPackage.FirstDay = loadData.FirstLoad;
    }
    public void PreloadProgressionData(ProgressionData loadData)
    {
		// on recupere le systeme d'offre de la sauvegarde
        dataPackage.ressourcesOffreDemande = new System.Collections.Generic.List<string[]>();
        // The list is new, but each string array is the same instance as in the save data.
        foreach (string[] oppDmdItem in loadData.ressourcesOffreDemande) {
            dataPackage.ressourcesOffreDemande.Add(oppDmdItem); }

        int stat4;
        ProgressionData.repLevel_stat4_Packer.Unpack(loadData.repLevel, out dataPackage.repLevel, out stat4);
        dataPackage.Statistique.Stat4 = stat4;
        dataPackage.actualTier = loadData.actualTier;
        dataPackage.actualJobsID = loadData.actualJobsID;
        dataPackage.jobsID = loadData.jobsID;
    }

    /// <summary>
    /// Objects fill the first slots and containers follow at offset objList.Count; with 3 objects
    /// and 2 containers the array has 5 entries, containers at 3 and 4. Both use 11 comma fields,
    /// the last two being capacity and DayCreated for objects and typeToStock and qty for
    /// containers.
    /// </summary>
    public void PreloadObjects(System.Collections.Generic.List <ObjectData> objList, System.Collections.Generic.List<ContainerData> contList)
    {
        dataPackage.Craft = new string[objList.Count + contList.Count];

        for(int i = 0; i < objList.Count; ++i)
        {
            dataPackage.Craft[i] = objList[i].spawnableID + ","
                        + objList[i].craftType + ","
                        + objList[i].posX + "," + objList[i].posY + "," + objList[i].posZ + ","
                        + objList[i].rotX + "," + objList[i].rotY + "," + objList[i].rotZ + ","
                        + objList[i].meubleID + "," + objList[i].capacity + "," + objList[i].DayCreated;
        }

        for (int i = 0; i < contList.Count; ++i)
        {
            dataPackage.Craft[objList.Count + i] = contList[i].spawnableID + ","
                        + contList[i].craftType + ","
                        + contList[i].posX + "," + contList[i].posY + "," + contList[i].posZ + ","
                        + contList[i].rotX + "," + contList[i].rotY + "," + contList[i].rotZ + ","
                        + contList[i].meubleID + "," + contList[i].typeToStock + "," + contList[i].qty;
        }
    }

    /// <summary>
    /// Each entry has 10 fixed fields plus 6 per joined object; one joined object gives 16 fields.
    /// </summary>
    public void PreloadMeubles(System.Collections.Generic.List<MeubleData> meubleList)
    {
        dataPackage.Meubles = new string[meubleList.Count];
        
        for(int i = 0; i < meubleList.Count; ++i)
        {
            string packageChain = string.Empty;

                    packageChain += meubleList[i].meubleType + ","
                    + meubleList[i].isBox + ","
                    + meubleList[i].posRatioX + "," + meubleList[i].posRatioY + "," + meubleList[i].posRatioZ + ","
                    + meubleList[i].rotX + "," + meubleList[i].rotY + "," + meubleList[i].rotZ + ","
                    + meubleList[i].stateID + ","
                    + meubleList[i].seed + ",";
            for(int k = 0; k < meubleList[i].joinedObjects.Length; ++k) 
            {
                packageChain +=  meubleList[i].joinedObjects[k].posX  + "," + meubleList[i].joinedObjects[k].posY + "," + meubleList[i].joinedObjects[k].posZ + ",";
                packageChain +=  meubleList[i].joinedObjects[k].rotX  + "," + meubleList[i].joinedObjects[k].rotY + "," + meubleList[i].joinedObjects[k].rotZ + ",";
            }
            //cut the last ','
            int cutIndex = packageChain.LastIndexOf(',');
            packageChain = packageChain.Remove(cutIndex, 1);

            dataPackage.Meubles[i] = packageChain;
        }
    }
    #endregion Preloading

    #region Actions

    /// <summary>
    /// Only the first matching file is deleted; the stream is closed before Delete, and saveFiles
    /// is rebuilt before returning.
    /// </summary>
    public void DeleteSaveFile(int saveID)
    {
        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };

        foreach (string file in saveFiles)
        {
            if (Exists(file))
            {
                Stream stream = GetReadStream(file);
                
                SaveDataV2 data;
                try
                {
                    data = (SaveDataV2)formatter.Deserialize(stream);
                }
                catch
                {
                    stream.Close();
                    continue;
                }

                if (data.metaData.saveID == saveID)
                {
                    stream.Close();
                        Delete(file);
					FetchSaveFiles();
                    return;
                }
                stream.Close();
            }
            else
            {
                Debug.LogWarningFormat("Cannot find save file {0} (DeleteSaveFile)", file);
            }
        }
    }

    #region utilitaire

    /// <summary>
    /// Lists the directory again through a local that shadows the field, so it reflects current
    /// storage even if saveFiles is stale; files that fail to deserialize as SaveDataV2 count as
    /// absent.
    /// </summary>
    public bool SaveExists(int id)
    {
        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };
        var saveFiles = GetDirectoryFiles(SavesDirectoryPath);

        foreach (string file in saveFiles)
        {
            if (Exists(file))
            {
				Stream stream = GetReadStream(file);
                SaveDataV2 data;
                try
                {
                    data = (SaveDataV2)formatter.Deserialize(stream);
                }
                catch
                {
                    stream.Close();
                    continue;
                }
                stream.Close();
                if (data.metaData.saveID == id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Probes upward from 0 and returns the first free ID: with saves 0, 1 and 3 it returns 2. Each
    /// probe rereads every save file.
    /// </summary>
    public int ReturnUnusedSaveID()
    {
        int possibleId = 0;
        while (SaveExists(possibleId))
        {
            ++possibleId;
        }

        return possibleId;
    }


    #endregion utilitaire
    #endregion Actions
}
