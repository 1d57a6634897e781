/*
 * Shows a live score from four UIStat values while their animations count. It saves the sandbox
 * high score when the score computed from their target values beats it.
 */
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
        // Uses integer maths, and the +1 avoids dividing by zero: values 50, 4, 3, 2 give (50 +
        // 200) / 5 - 3 = 47, shown as 4700.
        int score = (this.stat1.currentValue + this.stat4.currentValue * 100) / (this.stat2.currentValue + 1) - this.stat3.currentValue;
        score *= 100;
        this.text.text = score.ToString();
        int final = ((this.stat1.targetValue + this.stat4.targetValue * 100) / (this.stat2.targetValue + 1) - this.stat3.targetValue) * 100;
        if (GlobalScoreData.Instance.sandboxHighscore < final)
        {
            GlobalScoreData.Instance.sandboxHighscore = final;
            SaveManagerCommon.Instance.SaveScoreData(GlobalScoreData.Instance);
        }
    }
}
