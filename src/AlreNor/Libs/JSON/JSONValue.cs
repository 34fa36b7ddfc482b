/*
 * Leaf nodes: JSONValue holds a boxed string, double or bool and gives both its text (Value) and
 * its JSON form (Write), while JSONNull stands for JSON null and for any missing key.
 */
using System.Globalization;
using System.Text.Json;

namespace AlreNor.Libs.JSON
{
    /// <summary>
    /// A string, a number (kept as double) or a bool.
    /// </summary>
    internal sealed class JSONValue : JSONNode
    {
        private readonly object value;

        internal JSONValue(object value)
        {
            this.value = value;
        }

        public override string Value
        {
            get
            {
                if (value is bool)
                    return (bool)value ? "true" : "false";

                // Any value that is neither bool nor string is cast to double; numbers use
                // invariant text, so 0.5 gives "0.5" and not "0,5".
                return value is string ? (string)value : ((double)value).ToString(CultureInfo.InvariantCulture);
            }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            if (value is string)
                writer.WriteStringValue((string)value);
            else if (value is bool)
                writer.WriteBooleanValue((bool)value);
            else
                writer.WriteNumberValue((double)value);
        }
    }

    /// <summary>
    /// JSON null, also read for a missing key.
    /// </summary>
    internal sealed class JSONNull : JSONNode
    {
        public override string Value
        {
            get { return null; }
        }

        public override JSONObject AsObject
        {
            // Each call returns a new empty object, so changes made to it are not stored anywhere.
            get { return new JSONObject(); }
        }

        public override JSONArray AsArray
        {
            get { return new JSONArray(); }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteNullValue();
        }
    }
}
