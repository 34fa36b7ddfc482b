using System.Collections.Generic;

using AlreNor.Libs.JSON;

namespace AlreNor.Tools.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Copies the other entries in; a key already present is replaced only when overwrite is true.
        /// </summary>
        public static void Add<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other, bool overwrite)
        {
            foreach (var pair in other)
            {
                if (overwrite || !dictionary.ContainsKey(pair.Key))
                    dictionary[pair.Key] = pair.Value;
            }
        }

        public static JSONObject ConvertToJSON(this Dictionary<string, JSONNode> dictionary)
        {
            var json = new JSONObject();
            foreach (var pair in dictionary)
            {
                json.Add(pair.Key, pair.Value);
            }
            return json;
        }
    }
}
