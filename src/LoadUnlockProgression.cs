/*
 * Init shows or hides this object by comparing ID with progress. For Tiers the progress is the
 * unlocked prison count; for TutorialDone it is the number of non-empty comma-separated entries in
 * TutorialsDone. The object takes isActive when ID is within the progress and the opposite
 * otherwise, and arcade objects also get high score text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class LoadUnlockProgression : MonoBehaviour
{
    public int ID;
    public CompareTo compareIDTo;
    public bool isActive;

    public bool isArcadeBorne;
    public TextMeshProUGUI scoreText;

    public void Init()
    {
        if(isArcadeBorne)
        {
            scoreText.text = GameTextManager.Instance.GetText("Menu", 7, "\n") + MenuManager.Instance.ArcadeHighScore;
        }
        if (compareIDTo == CompareTo.Tiers)
        {
            if (ID <= MenuManager.PrisonUnlock)
                gameObject.SetActive(isActive);
            else
                gameObject.SetActive(!isActive);
        }
        else if (compareIDTo == CompareTo.TutorialDone)
        {
            // Empty entries are dropped, so "a,,b," counts 2.
            if (ID <= GuidanceManager.Instance.TutorialsDone.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Length)
                gameObject.SetActive(isActive);
            else
                gameObject.SetActive(!isActive);
        }
    }
}
