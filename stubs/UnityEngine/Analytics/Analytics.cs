// Stand-in for Unity Analytics (no Unity here): events are logged, the privacy URL is a placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Debug.Log("[analytics] " + customEventName);
            return AnalyticsResult.Ok;
        }
    }

    public static class DataPrivacy
    {
        public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null)
        {
            success?.Invoke("https://example.invalid/privacy");
        }
    }
}
