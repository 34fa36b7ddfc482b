/*
 * Stores free-form global save data as key/value pairs in one JSON object. Init adopts the given
 * object and Reset replaces it with an empty one. ToJSON returns that same instance, not a copy.
 * Set ignores null values, and Get falls back to the caller's default when the key is absent.
 */
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;

namespace AlreNor.Services.CustomUserData
{
    public class GlobalSaveModule : DataSaveModule
    {
        internal JSONObject obj;

        public GlobalSaveModule() : base(-1, TIME_UNIT.Milliseconds){}

        internal void Set(string key, JSONNode value)
        {
            if (value == null)
                return;

            obj.Add(key, value);
        }

        internal JSONNode Get(string key, JSONNode defaultValue)
        {
            if (!obj.Has(key))
                return defaultValue;

            return obj[key];
        }

        internal bool HasKey(string key)
        {
            return obj.Has(key);
        }

        internal void DeleteKey(string key)
        {
            if (key == null)
                return;

            obj.Remove(key);
        }

        public override void Reset()
        {
            obj = new JSONObject();
        }

        public override void Init(JSONObject json)
        {
            obj = json;
        }

        public override JSONObject ToJSON()
        {
            return obj;
        }
    }
}
