using System;
using System.Globalization;

using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;

namespace AlreNor.Services.CustomUserData
{
    /// <summary>
    /// Values kept in DataCache and read back from it on every Get, so clearing the cache clears them.
    /// </summary>
    public static class DataSave
    {
        public static T Get<T>(string key, T defaultValue = default(T))
        {
            JSONNode value = DataCache.GetValue(key);
            if (value == null)
                return defaultValue;

            return (T)Convert.ChangeType(value.Value, typeof(T), CultureInfo.InvariantCulture);
        }

        public static void Set<T>(string key, T value)
        {
            DataCache.CacheValue(key, Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
