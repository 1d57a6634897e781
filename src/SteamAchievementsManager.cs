/*
 * Sends achievement calls to Steam through the client created by SteamPlatformManager; most calls
 * do nothing when that client is null. BOBBY_FOUND and MASTERMIND are bitmask stats whose values
 * are cached at Init, and each collection call sets one bit. Every triggered achievement is
 * followed by a check that unlocks PRISON_BOSS once all others are unlocked.
 */
using Facepunch.Steamworks;
using UnityEngine;

public class SteamAchievementsManager : AchievementsManager
{
    private Client _steamClient;
    private int stat_BOBBY_FOUND;
    private int stat_MASTERMIND;
    public override void Init()
    {
        _steamClient = SteamPlatformManager.SteamClient;
        if (_steamClient == null)
            return;

        stat_BOBBY_FOUND = _steamClient.Stats.GetInt("BOBBY_FOUND");
        stat_MASTERMIND = _steamClient.Stats.GetInt("MASTERMIND");
    }
    public override void ResetAllAchievements()
    {
        if (_steamClient != null)
        {
            _steamClient.Stats.ResetAll(true);
            _steamClient.Stats.UpdateStats();
            foreach (Achievement achievement in _steamClient.Achievements.All)
            {
                achievement.Reset();
            }
            Debug.Log("Steam achievements have been reset for " + _steamClient.Username);
        }

    }

    public override void AddOneToStat(string name)
    {
        if (name == "GET_TO_WORK") //fix temporaire pour steam
            return;
        if (_steamClient != null)
            _steamClient.Stats.Add(name, 1);
    }

    public override void TriggerAchievement(string name)
    {
        if (_steamClient != null)
        {
            _steamClient.Achievements.Trigger(name);
            CheckFullCompletion();
        }
    }

    /// <summary>
    /// Triggers through the client directly rather than through TriggerAchievement, so this check
    /// does not call itself again.
    /// </summary>
    protected override void CheckFullCompletion()
    {
        foreach (Achievement achievement in _steamClient.Achievements.All)
        {
            if (achievement.State == false && achievement.Name != "Prison Boss")
            {
                return;
            }
        }
        _steamClient.Achievements.Trigger("PRISON_BOSS");
    }

    public override void AddOneToCollection(string name, string field)
    {
        if (_steamClient == null)
            return;

        int bit;
        // Only single-bit field strings are accepted, mapped to 1, 2, 4 or 8; any other field or
        // name is ignored.
        switch (field)
        {
            case "0001":
                bit = 1;
                break;
            case "0010":
                bit = 2;
                break;
            case "0100":
                bit = 4;
                break;
            case "1000":
                bit = 8;
                break;
            default:
                return;
        }

        int old = 0;
        switch (name)
        {
            case "BOBBY_FOUND":
                old = stat_BOBBY_FOUND;
                break;
            case "MASTERMIND":
                old = stat_MASTERMIND;
                break;
            default:
                return;
        }
        // Adding the bit to the stat equals setting it only when the bit was clear, hence the
        // comparison. For example, a cached 5 with field "0010" gives 7 and adds 2, while field
        // "0001" leaves 5 and sends nothing. The first bobby found, starting from 0, also triggers
        // GOLDEN_BOBBY.
        int result = old | bit;

        if (result != old)
        {
            if(old == 0 && name == "BOBBY_FOUND")
            {
                TriggerAchievement("GOLDEN_BOBBY");
            }
            _steamClient.Stats.Add(name, bit);
            switch (name)
            {
                case "BOBBY_FOUND":
                    stat_BOBBY_FOUND = result;
                    break;
                case "MASTERMIND":
                    stat_MASTERMIND = result;
                    break;
                default:
                    break;
            }
        }
    }
}
