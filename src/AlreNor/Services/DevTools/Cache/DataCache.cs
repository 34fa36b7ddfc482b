using System;

using AlreNor.Libs.JSON;
using UnityEngine;

namespace AlreNor.Services.DevTools.Cache
{
    /// <summary>
    /// JSON values kept in PlayerPrefs under their key, each with an optional expiry date.
    /// </summary>
    public static class DataCache
    {
        /// <summary>
        /// A negative duration never expires.
        /// </summary>
        public static void CacheValue(string key, JSONNode value, int duration = -1, TIME_UNIT unit = TIME_UNIT.Seconds)
        {
            double expiry = duration < 0 ? -1 : GetTimeStamp() + duration * ToSeconds(unit);
            PlayerPrefs.SetString(key, new JSONObject { { "value", value }, { "expiry", expiry } }.ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Gives defaultValue when the key is missing or expired; an expired entry is deleted.
        /// </summary>
        public static JSONNode GetValue(string key, JSONNode defaultValue = null)
        {
            if (!PlayerPrefs.HasKey(key))
                return defaultValue;

            JSONNode entry = JSONNode.Parse(PlayerPrefs.GetString(key));
            double expiry = entry["expiry"].AsDouble;
            if (expiry >= 0 && expiry < GetTimeStamp())
            {
                PlayerPrefs.DeleteKey(key);
                return defaultValue;
            }
            return entry["value"];
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static double GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
        }

        /// <summary>
        /// Clears every entry, and with them everything else in PlayerPrefs.
        /// </summary>
        public static void RemoveAll()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        private static double ToSeconds(TIME_UNIT unit)
        {
            switch (unit)
            {
                case TIME_UNIT.Milliseconds:
                    return 0.001;
                case TIME_UNIT.Hours:
                    return 3600;
                default:
                    return 1;
            }
        }
    }
}
