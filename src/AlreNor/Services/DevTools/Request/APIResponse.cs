using AlreNor.Libs.JSON;

namespace AlreNor.Services.DevTools.Request
{
    /// <summary>
    /// The "data" object of an API reply.
    /// </summary>
    public class APIResponse : JSONBasedClass
    {
        public JSONObject Data { get; private set; }

        public override void Init(JSONObject json)
        {
            Data = json;
        }

        /// <summary>
        /// A copy of Data, so callers may add keys to it.
        /// </summary>
        public override JSONObject ToJSON()
        {
            var json = new JSONObject();
            foreach (var key in Data.Keys)
            {
                json.Add(key, Data[key]);
            }
            return json;
        }

        /// <summary>
        /// The page marker stored in Data under pageIndexKey, or null.
        /// </summary>
        public virtual string GetPageIndex(string pageIndexKey = "")
        {
            return Data[pageIndexKey];
        }
    }
}
