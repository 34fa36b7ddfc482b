/*
 * Describes one user action by its id, optional data, a timestamp from DataCache.GetTimeStamp and
 * a newly generated GUID token. Both building constructors go through Init, so a new token and one
 * rebuilt from JSON are read the same way. ToJSON writes the same four keys back out.
 */
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.MetaGame;

namespace AlreNor.Services.Security
{
    public class ActionToken : JSONBasedClass
    {
        public string action_id;
        public JSONObject data;
        public double date;

        public ActionToken(string actionId, JSONObject data = null)
        {
            var obj = new JSONObject();
            obj.Add("data", data);
            obj.Add("action_id", actionId);
            obj.Add("date", DataCache.GetTimeStamp());
            obj.Add("action_token", System.Guid.NewGuid().ToString());

            // Assembling the JSON first and calling Init sets action_token, whose setter is
            // private, along with the other fields.
            Init(obj);
        }

        public ActionToken(JSONObject data)
        {
            Init(data);
        }

        /// <summary>
        /// Leaves every field at its default until Init is called.
        /// </summary>
        public ActionToken() {}

        public string action_token { get; private set; }
        public string user_token_id
        {
            get
            {   
                //the UserToken must be different to every user
                return Session.Instance.Id + "_" + action_id + "action_token";
            }
        }

        
        public override void Init(JSONObject json)
        {
            action_token = json["action_token"].AsString;
            action_id = json["action_id"].AsString;
            data = json["data"].AsObject;
            date = json["date"].AsDouble;
        }

        public override JSONObject ToJSON()
        {
            return new JSONObject()
            {
                {"data", data}, 
                {"action_id", action_id},
                {"date", date},
                {"action_token", action_token}
            };
             
        }
    }
}
