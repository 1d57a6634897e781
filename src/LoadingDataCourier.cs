/*
 * Carries a deserialized save across a scene load and applies it to the new scene. DataToLoad
 * holds the saved values as strings and numbers, and LoadingDataCourier survives the load.
 * LoadObjects sets the game mode, loads the resource table and respawns Meuble and craft objects.
 * LoadGameSystem, LoadProgression and LoadEndPrison then copy calendar, reputation, job and
 * end-of-prison values into scene managers. LoadObjects should run first, since it sets
 * GameSystemScript's Mode and the oldLevel flag that the other loaders read, and it destroys the
 * courier one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Kino;
using UnityEngine;

/// <summary>
/// GameMode is a comma-separated string of mode name, prison ID, a tutorial marker and a tutorial
/// index, all read by LoadObjects.
/// </summary>
[Serializable]
public class DataToLoad
{
    /// <summary>
    /// Compared against version strings in LoadObjects to decide whether positions need a
    /// correction.
    /// </summary>
    public string version;

    public bool newSave;

    public string SaveName;

    public string Date;

    public string saveID;

    /// <summary>
    /// Each entry is a comma-separated line: name, type, position x,y,z as fractions of the room
    /// size, Euler rotation x,y,z and ID. It can then add a seed followed by groups of six floats
    /// for carried-object positions and rotations.
    /// </summary>
    public string[] Meubles;

    /// <summary>
    /// Each entry is a comma-separated line: name, type, position x,y,z, Euler rotation x,y,z, and
    /// the ID of a blueprint Meuble (0 for none). Fields 9 and 10 follow, and their meaning depends
    /// on the object.
    /// </summary>
    public string[] Craft;

    public string[] Containers;

    //Type + prisonID
    public string GameMode;
    public string PrisonID;

    //Game System Values
    public int daysPassed;
    public int dayMax;
    public int laDate;
    public lesJours jour;
    public lesMois mois;
    public int leMoisCommenceUn;
    public int secondesJouées;

    /// <summary>
    /// Copied as it is to GameSystemScript by LoadProgression, only for saves that are not new.
    /// </summary>
    public List<string[]> ressourcesOffreDemande;

    //Progression
    public int repLevel;
    public int actualTier;
    public int[] actualJobsID;
    /// <summary>
    /// Outside Sandbox these are job IDs; in Sandbox each int holds one byte of a BinaryFormatter
    /// stream read by LoadProgression.
    /// </summary>
    public int[] jobsID;

    public bool traderPassed;

    public bool FirstDay;

    public StarterPack StarterPack;

    public StatistiqueData Statistique;

    /// <summary>
    /// When null, LoadEndPrison returns false.
    /// </summary>
    public DataToLoadEndPrison DataForEndPrison;
}

public class DataToLoadEndPrison
{
    public int prevPrisonID;
    public int nextPrisonID;

    public int[] values;

    public int[] treshold;
}

public class LoadingDataCourier : MonoBehaviour
{
    //This is the holder serializable object
    public DataToLoad data;

    /// <summary>
    /// True when the mode name is "normal"; it selects the old tables in TabReader and JobReader.
    /// </summary>
    private bool oldLevel;

    /// <summary>
    /// Filled by LoadObjects so that craft entries can find their blueprint Meuble by ID.
    /// </summary>
    private List<Meuble> spawnedMeubles;

    /// <summary>
    /// Kept so that ReactivePhysic can turn physics back on after every craft object has been
    /// placed.
    /// </summary>
    Rigidbody[] CraftRigidbody;
    
    void Awake()
    {
        // DontDestroyOnLoad only applies to root objects, so the courier is detached first.
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
    }

    public void LoadObjects()
    {
        Vector3 roomSizeWithHeight = JailWallManager.roomSizeWithHeight;
        Vector3 origin = JailWallManager.origin;

        TabReader tabReader = FindObjectOfType<TabReader>();
        JobReader jobReader = FindObjectOfType<JobReader>();

        PoolingManager.InitID();

        spawnedMeubles = new List<Meuble>();

        // Example: "normal,2,Tutorial,1" gives Campaign mode, old tables, prison 2 and tutorial 1.
        // Only the exact names Arcade and Sandbox are matched; any other name falls to Campaign.
        string[] modes = data.GameMode.Split(',');
        oldLevel = modes[0] == "normal";
        switch (modes[0])
        {
            case "Arcade":
                GameSystemScript.Instance.Mode = GameMode.Arcade;
                break;
            case "Sandbox":
                GameSystemScript.Instance.Mode = GameMode.Sandbox;
                break;
            default:
                GameSystemScript.Instance.Mode = GameMode.Campaign;
                break;
        }
        // Sandbox always loads table 0 in the current format; other modes load the table of prison
        // modes[1].
        if(!GameSystemScript.Instance.SandboxMode)
            tabReader.LoadTab(int.Parse(modes[1]), oldLevel);
        else
        {
            tabReader.LoadTab(0);
        }

        GameSystemScript.Instance.prisonID = int.Parse(modes[1]);

        if (GameSystemScript.Instance.SandboxMode)
        {
            // Overrides the prison ID that LoadTab(0) stored, while the loaded table stays table
            // 0.
            tabReader.prisonID = GameSystemScript.Instance.prisonID;
            jobReader.ID = 0;
        }
        else
            jobReader.ID = int.Parse(modes[1]);

        //System Loading
        for (int i = 0; i < data.Meubles.Length; i++)
        {
            string[] actualLigne = data.Meubles[i].Split(',');

            string nom = actualLigne[0];
            string type = actualLigne[1];

            // Saved positions are fractions of the room. With origin 0 and a room size of 10, a
            // stored x of 0.5 lands at 5.
            Vector3 pos = new Vector3(origin.x + float.Parse(actualLigne[2]) * roomSizeWithHeight.x,
                                      origin.y + float.Parse(actualLigne[3]) * roomSizeWithHeight.y,
                                      origin.z + float.Parse(actualLigne[4]) * roomSizeWithHeight.z);
            Quaternion rot = Quaternion.Euler(new Vector3(float.Parse(actualLigne[5]), float.Parse(actualLigne[6]), float.Parse(actualLigne[7]) ));

            GameObject actualObj = PoolingManager.Create(ObjectDatabase.Instance.findSelledObject(nom), pos, rot, Clusters.Meuble, true);

            Meuble meuble = actualObj.GetComponent<Meuble>();

            meuble.ID = uint.Parse(actualLigne[8]);
            // Entries longer than nine fields carry a seed at index 9, which is used for both the
            // seed and the color.
            if (actualLigne.Length > 9 )
            {
                meuble.loadSeed(uint.Parse(actualLigne[9]));
                meuble.LoadColor(uint.Parse(actualLigne[9]));
                // Each carried object takes six fields after index 9. For example, 22 fields give
                // (22 - 10) / 6 = 2 objects, and integer division drops any leftover fields.
                int AmountOfObjectCarried = (actualLigne.Length - 10) / 6;
                Vector3[] posA = new Vector3[AmountOfObjectCarried];
                Vector3[] rotA = new Vector3[AmountOfObjectCarried];

                for (int a = 0; a < AmountOfObjectCarried; a++)
                {
                    posA[a] = new Vector3(float.Parse(actualLigne[10 + (a * 6)]),
                                         float.Parse(actualLigne[11 + (a * 6)]),
                                         float.Parse(actualLigne[12+ (a * 6)]) );
                    rotA[a] = new Vector3(float.Parse(actualLigne[13 + (a * 6)]),
                                         float.Parse(actualLigne[14 + (a * 6)]),
                                         float.Parse(actualLigne[15 + (a * 6)]));
                }

                meuble.OveridedJoinedObjectPosition = posA;
                meuble.OveridedJoinedObjectRotation = rotA;
                
            }
            
            PoolingManager.AddID(meuble.ID);

            spawnedMeubles.Add(meuble);

            // Only entries typed "Meuble" are flagged as present at start.
            meuble.MeubleAtStart = type == "Meuble";

            meuble.checkSetting();
        }

        CraftRigidbody = new Rigidbody[data.Craft.Length];
        
        //Craft Loading
        for (int i = 0; i < data.Craft.Length; i++)
        {
            string[] actualLigne = data.Craft[i].Split(',');

            string nom = actualLigne[0];
            string type = actualLigne[1];

            // A non-zero value means the stored position is an offset from that Meuble's world
            // position, not a room fraction.
            uint blueprintID = uint.Parse(actualLigne[8]);

            Vector3 pos;
            Quaternion rot = Quaternion.Euler(new Vector3(float.Parse(actualLigne[5]),
                float.Parse(actualLigne[6]), float.Parse(actualLigne[7])));
            if (blueprintID == 0)
            {
                pos = new Vector3(origin.x + (float.Parse(actualLigne[2]) * roomSizeWithHeight.x),
                                                         origin.y + (float.Parse(actualLigne[3]) * roomSizeWithHeight.y),
                                                         origin.z + (float.Parse(actualLigne[4]) * roomSizeWithHeight.z));
            }
            else
            {
                Transform blueprintTransform = null;
                // Scans every spawned Meuble; if several share the ID, the last one found wins.
                foreach (Meuble actualMeuble in spawnedMeubles)
                {
                    if (actualMeuble.ID == blueprintID)
                    {
                        blueprintTransform = actualMeuble.transform;
                    }
                }

                if (blueprintTransform != null)
                {
                    pos = blueprintTransform.position + new Vector3(float.Parse(actualLigne[2]),
                                                         float.Parse(actualLigne[3]),
                                                         float.Parse(actualLigne[4]));
                }
                else
                {
                    // With no matching Meuble, the object goes to the room's center, 0.5 on each
                    // axis.
                    pos = new Vector3(origin.x + (0.5f * roomSizeWithHeight.x),
                                                         origin.y + (0.5f * roomSizeWithHeight.y),
                                                         origin.z + (0.5f * roomSizeWithHeight.z));
                }
            }
            

            GameObject actual = PoolingManager.Create(ObjectDatabase.Instance.FindRessource(nom), pos, rot, Clusters.Object);
            
            // For version 1.0.3 saves, Bottle and Hammer are lifted along their own up axis by
            // 0.18 and 0.14. Saves of other versions are placed exactly as stored.
            switch (data.version)
            {
                case "1.0.3":
                    if (nom == "Bottle")
                    {
                        actual.transform.position += actual.transform.up * 0.18f;
                    }
                    
                    if (nom == "Hammer")
                    {
                        actual.transform.position += actual.transform.up * 0.14f;
                    }
                    break;
            }

            CraftRigidbody[i] = actual.GetComponent<Rigidbody>();
            // Physics stays off until ReactivePhysic, one frame after all objects are placed.
            CraftRigidbody[i].isKinematic = true;

            MainCraftScript mainCraft = actual.GetComponent<MainCraftScript>();
            TutorialLoader tutoLoader = actual.GetComponent<TutorialLoader>();

            if (mainCraft != null)
            {
                mainCraft.Type = type;
                // Index 10 must exist for any object that has a MainCraftScript, or the lookup
                // throws.
                mainCraft.overideDayCreated = int.Parse(actualLigne[10]);
                mainCraft.Initialize();
            }

            if (tutoLoader != null)
            {
                tutoLoader.setLoader(type);
            }
            
            // Containers use index 9 as the box type and index 10 as its number. Other objects
            // with more than nine fields get index 9 as their capacity.
            if (nom == "Container")
            {
                BoxScript boxscr = actual.GetComponent<BoxScript>();
                boxscr.SetNewBoxType(actualLigne[9], int.Parse(actualLigne[10]));
            }
            else if (actualLigne.Length > 9)
            {
                actual.GetComponent<Ressource>().OverrideCapacity(int.Parse(actualLigne[9]));
            }
        }

        //Now doing the right stuff
        if(GameSystemScript.Instance.ArcadeMode)
        {
            // Arcade turns off night, zeroes the guard delay and freezes crafting. Sandbox does
            // the first two and also takes the saved starter pack when one exists.
            GameSystemScript.Instance.Mode = GameMode.Arcade;
            GameSystemScript.Instance.nightTime = false;
            GameSystemScript.Instance.delaiJoursAvantGardes = 0;
            GameSystemScript.Instance.freezeCrafting = true;
        }else if (GameSystemScript.Instance.SandboxMode)
        {
            GameSystemScript.Instance.Mode = GameMode.Sandbox;
            GameSystemScript.Instance.nightTime = false;
            GameSystemScript.Instance.delaiJoursAvantGardes = 0;

            if (data.StarterPack != null)
            {
                GameSystemScript.Instance.starterPack = data.StarterPack.objs;
            }
        }

        // modes[3] is parsed only for tutorial saves. For all other saves, fog is turned off and
        // every contour gets a fall-off depth of 100.
        if(modes[2] == "Tutorial")
        {
            FindObjectOfType<TutorialManager>().LoadTutorial(int.Parse(modes[3]), false);
        }
        else
        {
            FogManager.Fog = false;
            foreach (var contour in GameSystemScript.Contours)
            {
                contour.fallOffDepth = 100;
            }
        }

        // int.Parse throws if saveID is not an integer.
        SaveManagerCommon.Instance.saveIDToSave = int.Parse(data.saveID);
        SaveManagerCommon.Instance.SaveName = data.SaveName;

        StartCoroutine(ReactivePhysic());
    }

    /// <summary>
    /// yield return 0 waits one frame. Then physics is restored on each craft object and the
    /// courier destroys its own GameObject.
    /// </summary>
    IEnumerator ReactivePhysic()
    {
        yield return 0;

        foreach (Rigidbody r in CraftRigidbody)
        {
            r.isKinematic = false;
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Copies the calendar and day counters. Arcade's patrol cap of 1000 depends on Mode having
    /// been set by LoadObjects, and a missing Statistique is replaced by a fresh StatistiqueData.
    /// </summary>
    public void LoadGameSystem()
    {
        GameSystemScript gameSystem = GameSystemScript.Instance;
        gameSystem.laDate = data.laDate;
        gameSystem.jour = data.jour;
        gameSystem.mois = data.mois;
        gameSystem.leMoisCommenceUn = data.leMoisCommenceUn;
        gameSystem.secondesJouées = data.secondesJouées;

        gameSystem.daysPassed = data.daysPassed;
        gameSystem.dayMax = data.dayMax;

        gameSystem.FirstDay = data.FirstDay;

        CrowdManager crowdManager = FindObjectOfType<CrowdManager>();
        crowdManager.traderPassed = data.traderPassed;

        if (GameSystemScript.Instance.ArcadeMode)
        {
            crowdManager.maxPatrolsPerNight = 1000;
        }

        gameSystem.StatistiqueData = data.Statistique != null ? data.Statistique : new StatistiqueData();
        
        
    }

    public void LoadProgression()
    {
        DealerDatabase dealerDatabase = FindObjectOfType<DealerDatabase>();
        JobReader jobReader = FindObjectOfType<JobReader>();

        GameSystemScript.Instance.newGame = data.newSave;

        // A new save only resets the dealer tier and returns, leaving every other progression
        // value as the scene has it.
        if (data.newSave)
        {
            dealerDatabase.actualTier = 0;
            return;
        }

        GameSystemScript.Instance.ressourcesOffreDemande = data.ressourcesOffreDemande;

        dealerDatabase.RepLvl = data.repLevel;

        dealerDatabase.actualTier = data.actualTier;

        if (!GameSystemScript.Instance.SandboxMode)
        {
            // oldLevel, set by LoadObjects, picks which job table the IDs are resolved against.
            dealerDatabase.ActualJobs = jobReader.LoadJobsFromID(data.actualJobsID, oldLevel);
            dealerDatabase.Jobs = jobReader.LoadJobsFromID(data.jobsID, oldLevel);
        }
        else
        {
            // Each int is truncated to a byte to rebuild the serialized stream.
            var bytes = data.jobsID.Select(i => (byte) i);

            using (MemoryStream ms = new MemoryStream(bytes.ToArray()))
            {
                // Four objects are read in a fixed order: maxTier, the current Job array, a
                // starter pack index and GeneralStore. The stream must hold them in that same
                // order and type.
                BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };
                dealerDatabase.maxTier = (int) formatter.Deserialize(ms);
                dealerDatabase.ActualJobs = ((Job[]) formatter.Deserialize(ms)).ToList();
                int pack = (int) formatter.Deserialize(ms);
                GameSystemScript.Instance.GeneralStore = (int)formatter.Deserialize(ms);
                // A negative index means no sandbox starter pack is applied.
                if (pack >= 0)
                {
                    GameSystemScript.Instance.starterPack = TabReader.Instance.SandboxStarterPack[pack].objs;
                }
            }
        }
    }



    /// <summary>
    /// Load the endprison parameter saved
    /// </summary>
    /// <param name="values"></param>
    /// <param name="treshold"></param>
    /// <returns></returns>
    public bool LoadEndPrison(out int[] values, out int[] treshold, out int nextPrisonId)
    {
        DataToLoadEndPrison data = this.data.DataForEndPrison;

        // With no saved data, the outputs are null, null and -1, and the method returns false.
        if (data != null)
        {
            values = data.values;
            treshold = data.treshold;
            nextPrisonId = data.nextPrisonID;
            return true;
        }
        values = null;
        treshold = null;
        nextPrisonId = -1;
        return false;
    }
}
