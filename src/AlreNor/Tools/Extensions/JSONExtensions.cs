/*
 * Converts between JSON and JSONBasedClass objects: the Convert methods create each object with
 * new() and fill it through Init, and the reverse methods call ToJSON, letting a null item through
 * as null.
 */
using System.Collections.Generic;

using AlreNor.Libs.JSON;

namespace AlreNor.Tools.Extensions
{
    public static class JSONExtensions
    {
        public static List<T> ConvertIntoList<T>(this JSONArray array) where T : JSONBasedClass, new()
        {
            var list = new List<T>();
            foreach (var node in array.Children)
            {
                // Each child is read with AsObject, so the array is expected to hold objects.
                var item = new T();
                item.Init(node.AsObject);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Gives defaultValue for a null or empty object.
        /// </summary>
        public static T ConvertInto<T>(this JSONObject json, T defaultValue) where T : JSONBasedClass, new()
        {
            // An empty object counts as absent too, so this method never calls Init with {}.
            if (json == null || json.Count == 0)
                return defaultValue;

            var item = new T();
            item.Init(json);
            return item;
        }

        public static JSONArray ConvertIntoJSONArray<T>(this IEnumerable<T> items) where T : JSONBasedClass
        {
            var array = new JSONArray();
            foreach (var item in items)
            {
                // A null item yields null from ToJSONSecure rather than a call on null.
                array.Add(item.ToJSONSecure());
            }
            return array;
        }

        /// <summary>
        /// ToJSON that gives null for a null item.
        /// </summary>
        public static JSONObject ToJSONSecure<T>(this T item) where T : JSONBasedClass
        {
            return item == null ? null : item.ToJSON();
        }
    }
}
