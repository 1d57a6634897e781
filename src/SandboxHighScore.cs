/*
 * On Start, shows the sandbox high score and its Menu label, and deactivates its own object when
 * the score is not above zero.
 */
using TMPro;
using UnityEngine;

public class SandboxHighScore : MonoBehaviour {
    public TextMeshProUGUI Label;
    public TextMeshProUGUI Score;

    private void Start() {
        var highScore = GlobalScoreData.Instance.sandboxHighscore;
        gameObject.SetActive(highScore > 0);

        Label.text = GameTextManager.Instance.GetText("Menu", 7, string.Empty);
        Score.text = highScore.ToString();
    }
}
