// Stand-in for the MiniJson helper (Hacks.MiniJson): decodes JSON text with System.Text.Json into
// Dictionary<string, object>, List<object>, string, long or double, bool and null; invalid JSON gives null.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Hacks
{
    public static class MiniJson
    {
        public static object JsonDecode(string json)
        {
            try
            {
                using var doc = JsonDocument.Parse(json);
                return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
