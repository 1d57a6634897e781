using System;

// The player's statistics in the current prison. Stat1..Stat4 are the four counters kept in the save.
[Serializable]
public class StatistiqueData
{
    public int nbItemsSold;
    public int ItemsSoldValue;
    public int nbItemsGivenToJobs;
    public int ItemsGivenToJobsValue;
    public int nbTimeCaught;
    public int jobDone;
    public int daysFirst;

    public int nbDayInThisPrison
    {
        get { return GameSystemScript.Instance != null ? GameSystemScript.Instance.daysPassed - daysFirst : 0; }
    }

    public int Stat1 { get { return ItemsSoldValue; } set { ItemsSoldValue = value; } }
    public int Stat2 { get { return ItemsGivenToJobsValue; } set { ItemsGivenToJobsValue = value; } }
    public int Stat3 { get { return nbTimeCaught; } set { nbTimeCaught = value; } }
    public int Stat4 { get { return daysFirst; } set { daysFirst = value; } }

    // The goals of a prison ("prison1".."prison4" or "sandbox"): [0] items value, [1] days, [2] times caught.
    public static int[] GetStatThreshold(string key)
    {
        GlobalScoreData scores = GlobalScoreData.Instance;
        return scores != null ? scores.GetGoalStat(key) : new int[4];
    }
}
