/*
 * Loads a prison's semicolon-separated resource table from a text asset and answers lookups by
 * resource name. LoadTab makes this component the shared Instance, picks the starter pack for the
 * prison, and parses either the current or the old table set. GetProperty and GetString search the
 * rows by their first column.
 */
using System;
using UnityEngine;

[Serializable]
public class StarterPack
{
    public string Name;
    public GameObject[] objs;
}

public class TabReader : MonoBehaviour
{
    public static TabReader Instance;

    /// <summary>
    /// The column index for an object's text ID, taken from ObjectDatabaseColumn.
    /// </summary>
    public static class Property { public const int textId = (int)ObjectDatabaseColumn.ID_Obj; }

    public TextAsset[] OldRawTab;

    public TextAsset[] RawTab;

    [HideInInspector]
    public string[][] ressources;
    
    [HideInInspector]
    public int prisonID;
    
    [HideInInspector]
    public bool oldTabUsed;

    public StarterPack[] StarterPacks;

    public StarterPack[] SandboxStarterPack;

    public void LoadTab(int TabID, bool old = false)
    {
        Instance = this;
        
        oldTabUsed = old;
        
        prisonID = TabID;
        if(GameSystemScript.Instance != null)
            GameSystemScript.Instance.starterPack = StarterPacks[prisonID].objs;

        ressources = FakeLoadRessource(TabID, old);
    }

    public string[][] FakeLoadRessource(int TabID, bool old = false)
    {
        string[] ligne;
        if(!old)
            ligne = RawTab[TabID].text.Split('\n');
        else ligne = OldRawTab[TabID].text.Split('\n');
        
        // Drops the first and the last line. For example, a header, 3 rows and a trailing newline
        // split into 5 pieces and give 3 rows.
        string[][] TabLigne = new string[ligne.Length - 2][];

        for (int j = 0; j < TabLigne.Length; j++)
        {
            TabLigne[j] = ligne[j + 1].Split(';');
            
        }
        return TabLigne;
    }

    public float GetProperty(string s, int column)
    {
        // The first row whose column 0 matches wins.
        for (int i = 0; i < ressources.Length; i++)
            if (ressources[i][0] == s) return float.Parse(ressources[i][column]);
        // When no row matches, "Golden Bobby" gets -666 and any other name gets -1.
        if (s == "Golden Bobby") return -666;
        return -1;
    }

    public string GetString(string s, int column)
    {
        for (int i = 0; i < ressources.Length; i++)
            if (ressources[i][0] == s) return ressources[i][column];
        return "-1";
    }
}
