/*
 * Tree of JSON values built on System.Text.Json: Parse walks a JsonDocument into JSONObject,
 * JSONArray, JSONValue and JSONNull nodes, and ToString turns a node back into compact text
 * through each subclass's Write. The As properties and implicit conversions read through the Value
 * text, so numeric readers give 0 for text that is not a number. Equality treats a null reference
 * and a JSONNull alike, which lets callers test a missing key with == null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace AlreNor.Libs.JSON
{
    /// <summary>
    /// A JSON value. A key missing from an object reads as a null node: it equals null, converts to
    /// default values and gives an empty object or array from AsObject and AsArray.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            // Reading a key here gives a fresh JSONNull and writing one throws; JSONObject
            // overrides both.
            get { return new JSONNull(); }
            set { throw new InvalidOperationException("Not a JSON object: " + this); }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        /// <summary>
        /// The text of a string, number or bool; null for a null node; the JSON of an object or array.
        /// </summary>
        public virtual string Value
        {
            get { return ToString(); }
        }

        public string AsString
        {
            get { return Value; }
        }

        /// <summary>
        /// "true"/"false" as written; any other non-empty value (a number, even 0) is true.
        /// </summary>
        public bool AsBool
        {
            get
            {
                bool value;
                // Example: Value "false" parses to false; "0" does not parse as a bool but is
                // non-empty, so it gives true; a JSONNull has a null Value and gives false.
                return bool.TryParse(Value, out value) ? value : !string.IsNullOrEmpty(Value);
            }
        }

        public double AsDouble
        {
            get
            {
                double value;
                // Invariant culture makes "1.5" read as 1.5 whatever the device locale; text that
                // is not a number, or a null Value, gives 0.
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public int AsInt
        {
            // The cast truncates toward zero: 2.9 gives 2, -2.9 gives -2.
            get { return (int)AsDouble; }
        }

        public virtual JSONObject AsObject
        {
            get { return this as JSONObject; }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        internal abstract void Write(Utf8JsonWriter writer);

        /// <summary>
        /// Compact JSON text.
        /// </summary>
        public override string ToString()
        {
            var stream = new MemoryStream();
            // Disposing the writer flushes its bytes into the stream, so the stream is read only
            // after the using block ends.
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static JSONNode Parse(string json)
        {
            using (var document = JsonDocument.Parse(json))
            {
                // From copies every value out of the document, which is needed because its
                // elements stop being usable once the document is disposed.
                return From(document.RootElement);
            }
        }

        private static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (var property in element.EnumerateObject())
                    {
                        obj.Add(property.Name, From(property.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (var item in element.EnumerateArray())
                    {
                        array.Add(From(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    // Every number is kept as a double, so integers and fractions share one
                    // representation.
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return new JSONNull();
            }
        }

        public static bool operator ==(JSONNode a, object b)
        {
            // Two equal references, including two null references, are equal; otherwise a pair
            // counts as equal only when each side is a null reference or a JSONNull, so two
            // distinct JSONValue nodes holding "a" compare unequal.
            if (ReferenceEquals(a, b))
                return true;

            return (a is null || a is JSONNull) && (b is null || b is JSONNull);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static implicit operator JSONNode(string value)
        {
            return value == null ? (JSONNode)new JSONNull() : new JSONValue(value);
        }

        public static implicit operator JSONNode(int value)
        {
            return new JSONValue((double)value);
        }

        public static implicit operator JSONNode(float value)
        {
            return new JSONValue((double)value);
        }

        public static implicit operator JSONNode(double value)
        {
            return new JSONValue(value);
        }

        public static implicit operator JSONNode(bool value)
        {
            return new JSONValue(value);
        }

        public static implicit operator string(JSONNode node)
        {
            // A null reference converts to null here, to 0 in the numeric conversions and to false
            // for bool, so converting a null node never throws.
            return node is null ? null : node.Value;
        }

        public static implicit operator int(JSONNode node)
        {
            return node is null ? 0 : node.AsInt;
        }

        public static implicit operator float(JSONNode node)
        {
            return node is null ? 0 : node.AsFloat;
        }

        public static implicit operator double(JSONNode node)
        {
            return node is null ? 0 : node.AsDouble;
        }

        public static implicit operator bool(JSONNode node)
        {
            return !(node is null) && node.AsBool;
        }
    }
}
