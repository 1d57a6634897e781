/*
 * Animates end-of-prison statistics on a tablet. UIStatTablet loads values and thresholds from a
 * LoadingDataCourier, saves them, hands each child stat its value, optionally adds a completion
 * count and a score, then plays the animations one after another. UIStat counts toward its target
 * and marks reaching the threshold with a check, colour and medal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using NewtonVR;

/// <summary>
/// The tablet calls UpdateState before UpdateStatAnimation and IsThresholdOK.
/// </summary>
public abstract class UIStatBase : MonoBehaviour
{
    public abstract bool IsThresholdOK();
    public abstract IEnumerator UpdateStatAnimation();
    public abstract void UpdateState(int value, int threshold);
}

public class UIStat : UIStatBase
{
    public UIMedal medal;
    internal int targetValue;
    private int treshold;
    internal int currentValue;
    private TextMeshProUGUI text;
    private GameObject check;
    private RawImage back;
    /// <summary>
    /// Target duration of a counting pass; increments are sized so one pass takes roughly this
    /// long.
    /// </summary>
    private static float ToTresholdTime = 2f;
    public bool WantOverThreshold = true;

    public override bool IsThresholdOK()
    {
        // Judged on the target value rather than the animated one, so the result is final as soon
        // as UpdateState runs.
        return (this.WantOverThreshold && this.targetValue >= this.treshold) ||
                    (!this.WantOverThreshold && (this.targetValue <= this.treshold));
    } 
    
    void Awake()
    {
        this.text = this.transform.Find("stat-value").GetComponent<TextMeshProUGUI>();
        this.check = this.transform.Find("check").gameObject;
        this.back = this.transform.Find("back").GetComponent<RawImage>();
    }

    public override void UpdateState(int value, int treshold)
    {
        this.targetValue = value;
        this.treshold = treshold;
        // Resets the display to 0 and clears the check; the counting happens later in
        // UpdateStatAnimation.
        this.UpdateText(0);
        this.SetCheck(false);
    }

    void UpdateText(int value, float duration = 0f)
    {
        this.currentValue = value;
        if (this.treshold != 0)
            this.text.text = value.ToString() + " / " + this.treshold.ToString();
        else
            this.text.text = value.ToString();
        if (duration > 0f)
            this.text.transform.DOScale(Vector3.one * 1.2f, duration).SetEase(Ease.Flash, 2f, 0f);
    }

    void SetCheck(bool value)
    {
        if (value)
        {
            // The check appears only if the back image is visible; each call also upgrades the
            // medal once.
            this.check.SetActive(true && this.back.gameObject.activeInHierarchy);
            this.back.color = Color.green;
            this.check.transform.DOScale(Vector3.one * 2, 0.2f).SetEase(Ease.Flash, 2f, -1f);
            this.back.transform.DOScale(Vector3.one * 1.3f, 0.2f).SetEase(Ease.Flash, 2f, -1f);
            if (this.medal != null)
                this.medal.UpgradeMedal();
        }
        else
        {
            this.check.SetActive(false);
            this.back.color = Color.white;
        }
    }

    public override IEnumerator UpdateStatAnimation()
    {
        return this.WantOverThreshold ? this.UpdateStatAnimationOverTreshold() : this.UpdateStatAnimationUnderTreshold();
    }

    IEnumerator UpdateStatAnimationUnderTreshold()
    {
        // For a below-target stat, target 5 and threshold 8 give over 18 and an increment of
        // floor(13 × 0.025) = 0, raised to 1. The count then runs from 23 down to 5, and the check
        // appears once it reaches 8.
        int over = Mathf.Max(this.targetValue, this.treshold) + 10;

        float waiterTime = 0.05f;
        WaitForSeconds waiter = new WaitForSeconds(waiterTime);
        int increment = Mathf.FloorToInt((over - this.targetValue) * (waiterTime / ToTresholdTime));
        if (increment < 1)
            increment = 1;
        for (int i = this.targetValue + over; i >= this.targetValue; i -= increment)
        {
            this.UpdateText(i, waiterTime);
            // The activeInHierarchy test keeps the medal from being upgraded again on later steps
            // while the check is shown.
            if (i <= this.treshold && !this.check.activeInHierarchy)
                this.SetCheck(true);
            yield return waiter;
        }
        this.UpdateText(this.targetValue, waiterTime);
    }

    IEnumerator UpdateStatAnimationOverTreshold()
    {
        float waiterTime = 0.05f;
        WaitForSeconds waiter = new WaitForSeconds(waiterTime);
        // The first pass climbs from 0 to the lower of threshold and target; a target of 200 gives
        // an increment of floor(200 × 0.025) = 5.
        int firstPassLimit = Mathf.Min(this.treshold, this.targetValue);
        int increment = Mathf.FloorToInt(this.targetValue * (waiterTime / ToTresholdTime));
        if (increment < 1)
            increment = 1;
        for (int i = 0; i <= firstPassLimit; i += increment)
        {
            this.UpdateText(i, waiterTime);
            yield return waiter;
        }
        // Below threshold: jump to the exact target and stop without a check.
        if (!this.IsThresholdOK())
        {
            this.UpdateText(this.targetValue, waiterTime);
            yield break;
        }
        this.SetCheck(true);
        int remaining = this.targetValue - this.treshold;
        if (remaining <=0)
        {
            this.UpdateText(this.targetValue, waiterTime);
            yield break;
        }
        for (int i = 0; i < remaining; i += increment)
        {
            this.UpdateText(this.treshold + i, waiterTime);
            yield return waiter;
        }
        this.UpdateText(this.targetValue, waiterTime);
    }
}

public class UIStatTablet : MonoBehaviour
{
    public int[] values;
    public int[] treshold;

    [SerializeField]
    private AdditionalStat additionalStat;

    private UIStatBase[] stats;

    [System.Serializable]
    class AdditionalStat
	{
        public bool statCompletion;
        public bool score;

        public int lenght { get {return (this.statCompletion ? 1 : 0) + (this.score ? 1 : 0);} }
	}

    public bool Sandbox;
    public int prevPrison;

    private DataToLoad data;

    void InitValue()
    {
        LoadingDataCourier courier = FindObjectOfType<LoadingDataCourier>();

        int nextPrisonId;
        // Everything below runs only when a courier exists and LoadEndPrison succeeds; otherwise
        // values and treshold stay as they were.
        if (courier != null && courier.LoadEndPrison(out this.values, out this.treshold, out nextPrisonId))
        {
            this.Sandbox = courier.data.GameMode.Contains("Sandbox");
            this.prevPrison = courier.data.DataForEndPrison.prevPrisonID;

            this.data = courier.data;

            if(this.Sandbox)
                this.GetComponent<SaveManager>().UpdatePrisonScore("sandbox", values);
            else
                this.GetComponent<SaveManager>().UpdatePrisonScore($"prison{this.prevPrison}", values);
        }
    }

    public void Start()
    {
        FogManager.Fog = true;
        FindObjectOfType<JailWallManager>().Init();
        
        NVRPlayer.Instance.GetComponentInChildren<Kino.Contour>().fallOffDepth = 3.5f;

        this.InitValue();

        this.stats = this.GetComponentsInChildren<UIStatBase>();
        if (this.values != null && this.treshold != null)
		{
            // Only as many stats as both arrays allow are filled; a missing threshold becomes 0,
            // meaning none.
            int limit = Mathf.Min(this.values.Length, this.stats.Length);
            int okCount = 0;
            for (int i = 0; i < limit; i++)
            {
                this.stats[i].UpdateState(this.values[i], this.treshold.Length > i ? this.treshold[i] : 0);
                okCount += this.stats[i].IsThresholdOK() ? 1 : 0;
            }
            // Extras go in the slots after the filled ones, and only if enough stats remain for
            // every enabled extra.
            if (limit + this.additionalStat.lenght <= this.stats.Length)
			{
                if (this.additionalStat.statCompletion)
                    this.stats[limit].UpdateState(okCount, limit++);
                if (this.additionalStat.score)
                {
                    // Needs at least four values; values 50, 4, 3, 2 give (50 + 40) / 4 - 3 = 19,
                    // stored as 1900 with no threshold.
                    int score = (this.values[0] + this.values[3] * 20) / Mathf.Max(this.values[1], 1) - this.values[2];
                    this.stats[limit++].UpdateState(score * 100, 0);
                }
            }

            
            this.StartCoroutine(this.ShowTime());
        }
		else
		{
            Debug.LogWarning("Not enough stat received");
		}
    }

    IEnumerator ShowTime()
	{
        yield return null;
        int okCount = 0;
        foreach (var stat in this.stats)
        {
            // Yielding the nested enumerator runs each stat's whole animation before the next one
            // begins.
            yield return stat.UpdateStatAnimation();
            yield return new WaitForSeconds(0.2f);
            okCount += stat.IsThresholdOK() ? 1 : 0;
        }

        // Sandbox runs of at least 40 days unlock this achievement once all stats have animated.
        if (this.Sandbox && data != null && data.daysPassed>=40)
		{
            AchievementsManager.Instance.TriggerAchievement("TIME_SERVED");
		}
    }

    public void Menu()
	{
        LoadingManager.Instance.ChangeScene("_MainMenu");
	}

}
