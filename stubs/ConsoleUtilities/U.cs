// Stand-in for the console asset's ConsoleUtilities.U: tagged log lines sent to UnityEngine.Debug.
using UnityEngine;

namespace ConsoleUtilities
{
    public static class U
    {
        public static void Log(object message, string tag) => Debug.Log("[" + tag + "]" + message);
        public static void LogWarning(object message, string tag) => Debug.LogWarning("[" + tag + "]" + message);
        public static void LogError(object message, string tag) => Debug.LogError("[" + tag + "]" + message);
    }
}
