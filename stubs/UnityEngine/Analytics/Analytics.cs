// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are written to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Unity's AnalyticsResult also has values like NotInitialized and InvalidData.
    /// </summary>
    public enum AnalyticsResult { Ok, AnalyticsDisabled }

    public static class Analytics
    {
        public static bool enabled { get; set; } = true;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            Debug.Log("[Analytics] " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
