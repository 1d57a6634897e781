using UnityEngine;

/// <summary>
/// This script is responsible of generating a name for each npc.
/// </summary>
public class NameGenerator : MonoBehaviour {

    public string[] firstNames; // The pool of first names available for NPCs.
    public string[] akaNames; // The pool of nickname available for NPCs.
    public string[] lastNames; // The pool of last names available for NPCs.

    bool initilized = false;

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// This function initialize the name pools.
    /// </summary>
    public void Initialize()
    {
        if (!initilized)
        {
            GameTextManager.Instance.GetAllNames(ref firstNames, ref akaNames, ref lastNames);
            initilized = true;
        }
    }

    /// <summary>
    /// This function returns a valid first name.
    /// </summary>
    public string GetFirstName()
    {
        return firstNames[Random.Range(0, firstNames.Length)];
    }

    /// <summary>
    /// This function returns a valid aka name.
    /// </summary>
    public string GetAkaName()
    {
        return akaNames[Random.Range(0, akaNames.Length)];
    }

    /// <summary>
    /// This function returns a valid last name.
    /// </summary>
    public string GetLastName()
    {
        return lastNames[Random.Range(0, lastNames.Length)];
    }
}
