/*
 * Maps the game's achievement calls onto Oculus platform achievements. Stat calls become AddCount
 * increments and collection calls become field additions. The full-completion check queries all
 * progress asynchronously before unlocking PRISON_BOSS.
 */
using Oculus.Platform;
using Oculus.Platform.Models;
using UnityEngine;

public class OculusAchievementsManager : AchievementsManager
{
    public override void AddOneToStat(string name)
    {
        switch (name)
        {
            case "ITEMS_CRAFTED":
                Achievements.AddCount("CRAFTSMANSHIP", 1);
                Achievements.AddCount("CRAFTSMANSHIP_RANK2", 1);
                Achievements.AddCount("CRAFTSMANSHIP_RANK3", 1);
                Achievements.AddCount("CRAFTSMANSHIP_RANK4", 1);
                break;
            case "DAYS_PASSED":
                Achievements.AddCount("A_WEEK_IN_JAIL", 1);
                Achievements.AddCount("A_MONTH_IN_JAIL", 1);
                Achievements.AddCount("100_DAY_IN_JAIL", 1);
                break;
            default:
                Achievements.AddCount(name, 1);
                break;
        }

        Debug.Log("AddCount to " + name);
    }

    public override void TriggerAchievement(string name)
    {
        Achievements.Unlock(name);

        Debug.Log("Unlocking " + name);
    }

    public override void AddOneToCollection(string name, string field)
    {
        // Only BOBBY_FOUND and MASTERMIND are handled, and every BOBBY_FOUND call also unlocks
        // GOLDEN_BOBBY. Other names do nothing but are still logged.
        switch (name)
        {
            case "BOBBY_FOUND":
                Achievements.Unlock("GOLDEN_BOBBY");
                Achievements.AddFields("GOLDEN_BOBBY_RANK2", field);
                break;
            case "MASTERMIND":
                Achievements.AddFields(name, field);
                break;
            default:
                break;
        }

        Debug.Log("Unlocking " + name);
    }

    protected override void CheckFullCompletion()
    {
        // The result arrives in a callback. On error nothing happens, and PRISON_BOSS is unlocked
        // only when every other achievement reports unlocked.
        Achievements.GetAllProgress().OnComplete(delegate (
          Message<AchievementProgressList> msg)
        {
            if (msg.IsError)
                return;
            foreach (AchievementProgress achievement in msg.Data)
            {
                if (achievement.Name != "PRISON_BOSS" && !achievement.IsUnlocked)
                { 
                    return;
                }
            }
            TriggerAchievement("PRISON_BOSS");
        });
    }
}
