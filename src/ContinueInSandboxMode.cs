/*
 * Reads the save ID from LoadingDataCourier at Start, and NextPrison reloads that save. int.Parse
 * throws if saveID is not an integer string.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

#pragma warning disable 0618

public class ContinueInSandboxMode : MonoBehaviour {

    int SaveId;
    // Use this for initialization
    public void Start () {
        LoadingDataCourier Courier = GameObject.FindObjectOfType<LoadingDataCourier>();
        int[] luckyScores;
        int[] risqueScores;
        int index;
        Courier.LoadEndPrison(out luckyScores, out risqueScores, out index);
        SaveId = int.Parse(Courier.data.saveID);
    }

    public void NextPrison()
    {
        LoadSaveFromAnywhere.LoadSave(SaveId);
    }
}
