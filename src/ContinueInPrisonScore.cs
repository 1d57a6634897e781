/*
 * Reads the stage index from LoadingDataCourier. An index from 1 to 4 targets the scene "prison"
 * plus the index (3 gives "prison3") and enables the Next text. Any other index targets _EndGame
 * and enables the EndGame text, and NextPrison loads the chosen scene.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618

public class ContinueInPrisonScore : MonoBehaviour {

    string NextSceneName;
    public GameTextLink EndGame;
    public GameTextLink Next;
    // Use this for initialization
    public void Start () {
        LoadingDataCourier Courier = GameObject.FindObjectOfType<LoadingDataCourier>();
        int[] luckyScores;
        int[] risqueScores;
        int index;
        Courier.LoadEndPrison(out luckyScores, out risqueScores, out index);

        if (index > 0 && index < 5)
        {
            NextSceneName = "prison" + index;
            Next.enabled = true;
        }
        else
        {
            NextSceneName = "_EndGame";
            EndGame.enabled = true;
        }
    }

    public void NextPrison()
    {
        LoadingManager.Instance.ChangeScene(NextSceneName);
    }
}
