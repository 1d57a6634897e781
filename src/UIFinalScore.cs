using UnityEngine;
using TMPro;
using NewtonVR;

public class UIFinalScore : MonoBehaviour
{
    public UIStat stat1;
    public UIStat stat2;
    public UIStat stat3;
    public UIStat stat4;
    private TextMeshProUGUI text;
    void Start()
    {
        this.text = this.transform.Find("stat-value").GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        int score = (this.stat1.currentValue + this.stat4.currentValue * 100) / (this.stat2.currentValue + 1) - this.stat3.currentValue;
        score *= 100;
        this.text.text = score.ToString();
        if (GlobalScoreData.Instance.sandboxHighscore < score)
        {
            GlobalScoreData.Instance.sandboxHighscore = score;
            SaveManagerCommon.Instance.SaveScoreData(GlobalScoreData.Instance);
        }
    }
}
