using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace AlreNor.Libs.JSON
{
    public class JSONObject : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly Dictionary<string, JSONNode> nodes = new Dictionary<string, JSONNode>();

        /// <summary>
        /// A missing key reads as a null node; setting a key replaces its value.
        /// </summary>
        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return nodes.TryGetValue(key, out node) ? node : new JSONNull();
            }
            set { nodes[key] = value ?? new JSONNull(); }
        }

        public override int Count
        {
            get { return nodes.Count; }
        }

        public IEnumerable<string> Keys
        {
            get { return nodes.Keys; }
        }

        public bool Has(string key)
        {
            return nodes.ContainsKey(key);
        }

        /// <summary>
        /// Same as the indexer: an existing key is replaced.
        /// </summary>
        public void Add(string key, JSONNode value)
        {
            this[key] = value;
        }

        public void Remove(string key)
        {
            nodes.Remove(key);
        }

        /// <summary>
        /// Adds the value under the key; a second value for the same key turns it into an array.
        /// </summary>
        public JSONObject Accumulate(string key, JSONNode value)
        {
            if (!Has(key))
            {
                Add(key, value);
                return this;
            }

            JSONArray array = nodes[key] as JSONArray;
            if (array == null)
            {
                array = new JSONArray { nodes[key] };
                nodes[key] = array;
            }
            array.Add(value);
            return this;
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (var pair in nodes)
            {
                writer.WritePropertyName(pair.Key);
                pair.Value.Write(writer);
            }
            writer.WriteEndObject();
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
