/*
 * Survives scene loads while carrying a comma-separated list of chosen tutorials. Spread hands the
 * list to a tutorial manager and then destroys the carrier.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialSelectionCarier : MonoBehaviour
{
    public static TutorialSelectionCarier Instance;
    public string tutorials;
    public GameObject dataCourier;

    /// <summary>
    /// Detached so it is a root object for DontDestroyOnLoad; Instance becomes the most recently
    /// awoken one.
    /// </summary>
    void Awake()
    {
        // Dezone
        transform.SetParent(null);

        // Garde en vie
        DontDestroyOnLoad(this.gameObject);

        // autoSet
        Instance = this;
    }
    
    public void AddTutorial(string tutorial)
    {
        // No leading comma: adding "A" then "B" gives "A,B".
        if(tutorials.Length <= 0)
        {
            tutorials += tutorial;
        }
        else
        {
            tutorials += ',' + tutorial;
        }
    }

    public void Spread(TutorialManager tm)
    {
        tm.Tutorials[0] = tutorials;
        tm.OneShot = true;
        Destroy(gameObject);
    }

    public void Load()
    {
        LoadingManager.Instance.ChangeScene("prison1");
    }
}
