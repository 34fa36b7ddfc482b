/*
 * Builds one Achievement per key of the catalogue JSON, stored under that same id, and ToJSON
 * hands back the JSON Init received.
 */
using System.Collections.Generic;
using AlreNor.Libs.JSON;

namespace AlreNor.Services.MetaGame.Achievements.Model
{
    /// <summary>
    /// Every achievement, by id (JSON in Achievement.cs).
    /// </summary>
    public class AchievementsCatalogue : JSONBasedClass
    {
        public Dictionary<string, Achievement> Achievements { get; private set; }

        JSONObject json;

        public override void Init(JSONObject json)
        {
            this.json = json;
            // Init replaces the dictionary, so calling it again drops earlier achievements instead
            // of merging with them.
            Achievements = new Dictionary<string, Achievement>();
            foreach (string id in json.Keys)
            {
                Achievements.Add(id, new Achievement(id, json[id].AsObject));
            }
        }

        public override JSONObject ToJSON()
        {
            return json;
        }
    }
}
