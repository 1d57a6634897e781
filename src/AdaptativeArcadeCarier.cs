/*
 * Builds the arcade-mode item bank and starting level data from the tutorials the player has
 * finished. Each name in GuidanceManager's comma-separated TutorialsDone list selects the matching
 * ArcadeSubBank: its prefabs are appended to arcadeBank and its ToolNeeded flags are merged into
 * requiredTools. AddTools then rebuilds arcadeData from base level 5 plus the furniture and craft
 * strings for those tools. Init runs on Start and again whenever a scene with build index below 3
 * loads, and it skips names it has already added. Spread hands the bank to an ArcadeBank and
 * destroys the carrier.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class ArcadeSubBank
{
    public string Name;
    public ToolNeeded Tool;
    public GameObject[] SubBank;
}

[System.Serializable]
public class ToolNeeded
{
    public bool hammer = false;
    public bool tap = false;
    public bool pen = false;
    public bool bowl = false;
    public bool oven = false;
    /// <summary>
    /// The merge only sets flags to true and never clears one, so tools accumulate across every
    /// sub-bank added.
    /// </summary>
    public void addTools(ToolNeeded tools)
    {
        if (tools.hammer) { this.hammer = true; }
        if (tools.tap) { this.tap = true; }
        if (tools.pen) { this.pen = true; }
        if (tools.bowl) { this.bowl = true; }
        if (tools.oven) { this.oven = true; }
    }

    /// <summary>
    /// Counts only the furniture tools, tap and oven. GetMeubledata sizes its array with this
    /// count, so both methods must test the same flags.
    /// </summary>
    public int MeubleNumber()
    {
        int compteur = 0;
        if (tap) { compteur += 1; }
        if (oven) { compteur += 1; }

        return compteur;
    }

    public string[] GetMeubledata()
    {
        // Entries fill in a fixed order, tap before oven. With only oven set, the array has length
        // 1 and the oven string lands at index 0.
        string[] returnRange = new string[MeubleNumber()];
        int index = 0;

        if (tap)
        {
            returnRange[index] = "Tap,Meuble,0.25,0.25,1,0,180,0,0,2";
            ++index;
        }
        if (oven)
        {
            returnRange[index] = "Oven,Meuble,1,0.25,0.25,0,-90,0,0,5";
            ++index;
        }

        return returnRange;
    }

    /// <summary>
    /// Counts pen, bowl and hammer. GetCraftdata relies on this count for its array length.
    /// </summary>
    public int CraftNumber()
    {
        int compteur = 0;
        if (pen) { compteur += 1; }
        if (bowl) { compteur += 1; }
        if (hammer) { compteur += 1; }
        return compteur;
    }

    public string[] GetCraftdata()
    {
        string[] returnRange = new string[CraftNumber()];
        int index = 0;

        if (pen)
        {
            returnRange[index] = "Pen,Pen,-0.4,1.2,-0.252,90,0,0,3,1,0";
            ++index;
        }
        if (bowl)
        {
            returnRange[index] = "Bowl,Bowl,0.3,1.2,-0.252,0,0,0,3,1,0";
            ++index;
        }
        if (hammer)
        {
            returnRange[index] = "Hammer,Hammer,-0.3,1.2,-0.252,90,0,0,3,1,0";
            ++index;
        }
        return returnRange;
    }

}

public class AdaptativeArcadeCarier : MonoBehaviour
{

    /// <summary>
    /// Assigned by the first Awake; any later copy destroys itself.
    /// </summary>
    public static AdaptativeArcadeCarier Instance;

    public DataToLoad arcadeData;
    public ToolNeeded requiredTools;
    public GameObject[] arcadeBank;
    public ArcadeSubBank[] subBanks;

    /// <summary>
    /// Holds the tutorial names from the previous Init, which the next Init uses to tell which
    /// sub-banks were already added.
    /// </summary>
    string[] availableItems;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // The object is detached first because DontDestroyOnLoad only keeps root objects
            // alive.
            transform.SetParent(null);
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        Init();
        // OnDestroy removes this handler, so once Spread destroys the carrier, later scene loads
        // no longer call Init.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        // Only scenes with build index 0, 1 or 2 trigger a rebuild.
        if (scene.buildIndex < 3) { Init(); }
    }

    void Init()
    {
        string[] alreadyAdded = availableItems ?? new string[0]; // sous-banques déjà ajoutées par un Init précédent
        // Splitting an empty string gives one empty name. Unless a sub-bank has an empty Name,
        // AddSubBank then finds no match and adds nothing.
        availableItems = GuidanceManager.Instance.TutorialsDone.Split(',');
        // Example: a first Init with "A,B" adds both sub-banks, and a later Init with "A,B,C" adds
        // only C, since A and B are in alreadyAdded.
        foreach (string item in availableItems) { if (System.Array.IndexOf(alreadyAdded, item) < 0) AddSubBank(item); }
        // Tools are reapplied on every Init, so arcadeData always reflects all sub-banks added so
        // far.
        AddTools();
    }

    //On copie les reward dans le tableau principal de la banque
    public void Spread(ArcadeBank Bank)
    {
        // The bank receives the same array reference, not a copy. Destroying the carrier
        // afterwards also ends its scene-load rebuilds.
        Bank.bank = arcadeBank;
        Destroy(gameObject);
    }

    public void AddTools()
    {
        // A fresh DataToLoad is built on each call. Array.Resize allocates a new array when the
        // length grows, so the resize and copy below leave BaseLevel[5].Meubles itself untouched.
        arcadeData = new DataToLoad();
        arcadeData.version = PlatformManager.version;
        arcadeData.newSave = true;
        arcadeData.Meubles = MenuManager.Instance.BaseLevel[5].Meubles;
        arcadeData.Craft = MenuManager.Instance.BaseLevel[5].Craft;
        arcadeData.GameMode = MenuManager.Instance.BaseLevel[5].GameMode;
        arcadeData.FirstDay = true;
        // on ajoute les craft

        arcadeData.Craft = requiredTools.GetCraftdata();
        // on resize le tableau des meubles pour lui ajouter la place nécessaire
        System.Array.Resize(ref arcadeData.Meubles, arcadeData.Meubles.Length + requiredTools.MeubleNumber());
        // on additionne les 2 tableaux de meubles, on commence à l'index 2
        System.Array.Copy(requiredTools.GetMeubledata(),0, arcadeData.Meubles, 2, requiredTools.MeubleNumber());
    }

    void AddSubBank(string subBankName)
    {
        // When no sub-bank matches, newItems stays empty and the bank keeps its length.
        GameObject[] newItems = new GameObject[0];
        // The old length is saved before the resize and marks where the new items start.
        int compteur = arcadeBank.Length;
        // on scanne la liste et si la valeur est retrouvée, on la copie au liste des items
        foreach (ArcadeSubBank element in subBanks)
        {
            // There is no break: if several entries share the name, all their tools merge, but
            // only the last entry's prefabs are appended.
            if (element.Name == subBankName)
            {
                newItems = element.SubBank;
                requiredTools.addTools(element.Tool);
            }
        }
        // on resize le tableau général pour lui ajouter la place nécessaire
        System.Array.Resize(ref arcadeBank, arcadeBank.Length + newItems.Length);
        // on additionne les 2 tableaux, on commence à l'index de longueur du tableau général
        System.Array.Copy(newItems, 0, arcadeBank, compteur, newItems.Length);
    }
}
