/*
 * Ordered list of JSON nodes: parsing fills it through Add, the indexer and enumeration read it,
 * and Write emits it as a JSON array by writing each child in turn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace AlreNor.Libs.JSON
{
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> nodes = new List<JSONNode>();

        public JSONNode this[int index]
        {
            // An index outside 0..Count-1 throws, as List does.
            get { return nodes[index]; }
        }

        public override int Count
        {
            get { return nodes.Count; }
        }

        public IEnumerable<JSONNode> Children
        {
            get { return nodes; }
        }

        public void Add(JSONNode value)
        {
            // A null entry is stored as a JSONNull, so Write and the element readers never meet a
            // null reference.
            nodes.Add(value ?? new JSONNull());
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (var node in nodes)
            {
                node.Write(writer);
            }
            writer.WriteEndArray();
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
