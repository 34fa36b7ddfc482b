namespace AlreNor.Libs.JSON
{
    /// <summary>
    /// A model read from and written back to a JSON object.
    /// </summary>
    public abstract class JSONBasedClass
    {
        public abstract void Init(JSONObject json);

        public abstract JSONObject ToJSON();

        /// <summary>
        /// The JSON of ToJSON, to init another model from.
        /// </summary>
        public JSONObject AsObject
        {
            get { return ToJSON(); }
        }
    }
}
