// Stand-in for Facepunch.Steamworks: Steam is never running here, so every Client is invalid and does nothing.
using System;

namespace Facepunch.Steamworks
{
    public static class Config
    {
        public static void ForUnity(string platform)
        {
        }
    }

    public class BaseSteamworks : IDisposable
    {
        public bool IsValid { get; protected set; }

        public virtual void Dispose()
        {
            IsValid = false;
        }
    }

    public class Client : BaseSteamworks
    {
        public Client(int appId)
        {
            IsValid = false;
            Achievements = new Achievements();
            Stats = new Stats();
        }

        public Achievements Achievements { get; private set; }
        public Stats Stats { get; private set; }
        /// <summary>
        /// Fixed values; the real client reads the Steam user's name and the game's language.
        /// </summary>
        public string Username => "";
        public string CurrentLanguage => "english";

        public void Update()
        {
        }
    }

    public class Achievement
    {
        public string Name { get; internal set; }
        public bool State { get; internal set; }

        public bool Reset()
        {
            return false;
        }
    }

    public class Achievements
    {
        public Achievement[] All { get; } = new Achievement[0];

        public void Refresh()
        {
        }

        public bool Trigger(string id, bool apply = true)
        {
            return false;
        }
    }

    public class Stats
    {
        public int GetInt(string name)
        {
            return 0;
        }

        public bool Add(string name, int amount = 1, bool store = true)
        {
            return false;
        }

        public bool ResetAll(bool includeAchievements)
        {
            return false;
        }

        public void UpdateStats()
        {
        }
    }
}
