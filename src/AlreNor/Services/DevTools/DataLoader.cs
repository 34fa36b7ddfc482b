/*
 * Fetches one field of a POSTed API response and hands it back as a promise, either turned into a
 * model by GetOne or as an array by GetJSONArray. Both go through Load, which may answer from
 * DataCache, stores fresh results there, and on a failed request may fall back to a JSON file
 * bundled in Resources.
 */
using System.IO;

using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.DevTools.Request;
using RSG;
using UnityEngine;

namespace AlreNor.Services.DevTools
{
    /// <summary>
    /// Reads data[jsonKey] from an API route, through DataCache when a cacheKey is given.
    /// </summary>
    public static class DataLoader
    {
        public static IPromise<T> GetOne<T>(string route, string jsonKey, JSONObject body, string cacheKey = null,
                                            bool isProCache = false, string procachePath = null, bool admin = false,
                                            bool isEncoded = false, bool forceReset = false, bool activateCache = true,
                                            object unused = null, int cacheDuration = -1, TIME_UNIT unit = TIME_UNIT.Seconds)
            where T : JSONBasedClass, new()
        {
            return Load(route, jsonKey, body, cacheKey, isProCache, procachePath, admin, forceReset, activateCache, cacheDuration, unit)
                .Then(node =>
                {
                    var item = new T();
                    // A JSONNull field gives an empty object through AsObject, so Init runs on {}
                    // rather than on null.
                    item.Init(node.AsObject);
                    return item;
                });
        }

        public static IPromise<JSONArray> GetJSONArray(string route, string jsonKey, JSONObject body, string cacheKey = null,
                                                       bool isProCache = false, string procachePath = null, bool admin = false,
                                                       bool isEncoded = false, bool forceReset = false, bool activateCache = true)
        {
            // Duration -1 means entries cached by this call never expire.
            return Load(route, jsonKey, body, cacheKey, isProCache, procachePath, admin, forceReset, activateCache, -1, TIME_UNIT.Seconds)
                .Then(node => node.AsArray);
        }

        /// <summary>
        /// A fresh cached value answers unless forceReset; admin calls skip the cache. When the
        /// request fails, the bundled file at procachePath answers when isProCache.
        /// </summary>
        private static IPromise<JSONNode> Load(string route, string jsonKey, JSONObject body, string cacheKey,
                                               bool isProCache, string procachePath, bool admin, bool forceReset,
                                               bool activateCache, int cacheDuration, TIME_UNIT unit)
        {
            // forceReset only skips reading: the new response is still cached when useCache holds.
            bool useCache = cacheKey != null && activateCache && !admin;
            if (useCache && !forceReset)
            {
                JSONNode cached = DataCache.GetValue(cacheKey);
                // A cached JSON null equals null, so it counts as a miss and the request is sent
                // again.
                if (cached != null)
                    return Promise<JSONNode>.Resolved(cached);
            }

            var result = new Promise<JSONNode>();
            RequestHandler.Post(route, body).Then(response =>
            {
                // A response without jsonKey gives a JSONNull, which is resolved, and cached when
                // useCache holds, rather than rejected.
                JSONNode data = response.Data[jsonKey];
                if (useCache)
                    DataCache.CacheValue(cacheKey, data, cacheDuration, unit);
                result.Resolve(data);
            }).Catch(error =>
            {
                // Resources.Load takes a path without extension, so "Data/items.json" becomes
                // "Data/items". The bundled file is parsed whole, not indexed by jsonKey, and is
                // not cached.
                TextAsset bundled = isProCache && procachePath != null ? Resources.Load<TextAsset>(Path.ChangeExtension(procachePath, null)) : null;
                if (bundled != null)
                    result.Resolve(JSONNode.Parse(bundled.text));
                else
                    result.Reject(error);
            });
            return result;
        }
    }
}
