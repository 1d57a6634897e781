// Stand-in for the Wwise sound engine API (AkSoundEngine, incl. the project's _PostEvent/_ExecuteActionOnEvent
// helpers): no audio; it hashes event names, remembers what was posted and keeps RTPC values for tests.
using System.Collections.Generic;
using UnityEngine;

public enum AkActionOnEventType
{
    AkActionOnEventType_Stop,
    AkActionOnEventType_Pause,
    AkActionOnEventType_Resume,
    AkActionOnEventType_Break,
    AkActionOnEventType_ReleaseEnvelope
}

public class AkInitializer : MonoBehaviour
{
}

public static class AkSoundEngine
{
    public static readonly List<string> Events = new List<string>();
    public static readonly Dictionary<string, float> Rtpc = new Dictionary<string, float>();
    static readonly Dictionary<uint, string> names = new Dictionary<uint, string>();

    static AkSoundEngine()
    {
        EngineLoop.Resetting += () =>
        {
            Events.Clear();
            Rtpc.Clear();
        };
    }

    // FNV-1 32-bit hash of the lower-case name, as Wwise derives its ids.
    public static uint GetIDFromString(string name)
    {
        uint hash = 2166136261;
        foreach (char ch in (name ?? "").ToLowerInvariant())
        {
            hash *= 16777619;
            hash ^= (byte)ch;
        }
        names[hash] = name;
        return hash;
    }

    static string NameOf(uint id)
    {
        return names.TryGetValue(id, out var n) ? n : id.ToString();
    }

    static void Record(string text)
    {
        Events.Add(text);
        if (Events.Count > 1000)
            Events.RemoveAt(0);
    }

    public static uint _PostEvent(string eventName, GameObject gameObject)
    {
        uint id = GetIDFromString(eventName);
        Record(eventName);
        return id;
    }

    public static uint _PostEvent(uint eventId, GameObject gameObject)
    {
        Record(NameOf(eventId));
        return eventId;
    }

    public static void ExecuteActionOnEvent(uint eventId, AkActionOnEventType action)
    {
        Record(action.ToString().Replace("AkActionOnEventType_", "").ToLowerInvariant() + " " + NameOf(eventId));
    }

    public static void _ExecuteActionOnEvent(uint eventId, AkActionOnEventType action, GameObject gameObject)
    {
        ExecuteActionOnEvent(eventId, action);
    }

    /// <summary>
    /// Only stores the value under its name; Wwise's SetRTPCValue sets a game parameter in the
    /// running sound engine.
    /// </summary>
    public static void SetRTPCValue(string name, float value)
    {
        Rtpc[name] = value;
    }

    /// <summary>
    /// Only records the text, whereas Wwise's StopAll stops every sound that is playing.
    /// </summary>
    public static void StopAll()
    {
        Record("stop all");
    }
}
