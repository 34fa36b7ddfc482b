// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): the component and its static event calls,
// which log what they are given.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }
    public enum GAResourceFlowType { Undefined, Source, Sink }

    public class GameAnalytics : MonoBehaviour
    {
        static void Log(string text) => Debug.Log("[GameAnalytics] " + text);

        public static void Initialize() => Log("Initialize");

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02 = null,
                                               string progression03 = null, int score = 0)
        {
            Log("Progression " + progressionStatus + " " + string.Join(":", progression01, progression02, progression03) + " score " + score);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Log("Resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }

        public static void NewDesignEvent(string eventName, float eventValue) => Log("Design " + eventName + " " + eventValue);
    }
}
