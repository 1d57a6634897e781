/*
 * Shows the time left in the night as a MM:SS label while arcade mode is on, and counts night-time
 * play toward an achievement. Start looks up the child TextMeshPro label and hides the object when
 * arcade mode is off. Update reads the night length and the current night value from
 * GameSystemScript every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArcadeTimer : MonoBehaviour
{
    //Variables sur le timer
    public float tempsRestant;
    public int tempsMinutes;
    public int tempsSecondes;
    TextMeshProUGUI timer;
    /// <summary>
    /// Seconds of night-time play so far. It stops growing at 1200 s (20 minutes), so the
    /// achievement is triggered only once per component.
    /// </summary>
    float totalTime;

    // Start is called before the first frame update
    void Start()
    {
        timer = GetComponentInChildren<TextMeshProUGUI>();

        if(!GameSystemScript.Instance.ArcadeMode)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameSystemScript.Instance.nightTime && totalTime < 20 * 60)
        {
            totalTime += Time.deltaTime;
            if (totalTime >= 20 * 60)
            {
                AchievementsManager.Instance.TriggerAchievement("ARCADE_TIME");
            }
        }
        tempsRestant = GameSystemScript.Instance.tempsDeLaNuit - GameSystemScript.Instance.valeurActuelleNuit;
        // For example, tempsRestant 125.7 gives 5.7 % 60 → 5 seconds and 2.095 → 2 minutes, so the
        // first branch shows "02:05".
        tempsSecondes = (int)(tempsRestant % 60);
        tempsMinutes = (int)(tempsRestant / 60);

        if (tempsMinutes < 10 && tempsSecondes < 10)
        {
            timer.text = "0" + tempsMinutes.ToString() + ":0" + tempsSecondes.ToString();
        }
        else if (tempsSecondes < 10)
        {
            timer.text = tempsMinutes.ToString() + ":0" + tempsSecondes.ToString();
        }
        else if (tempsMinutes < 10)
        {
            timer.text = "0" + tempsMinutes.ToString() + ":" + tempsSecondes.ToString();
        }
        else
        {
            timer.text = tempsMinutes.ToString() + ":" + tempsSecondes.ToString();
        }


    }
}
