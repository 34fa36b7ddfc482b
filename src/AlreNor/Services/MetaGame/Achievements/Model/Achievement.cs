// JSON of the achievements catalogue: an object keyed by achievement id, each:
//   "thresholds"  [ { "value": int to reach, "description": text,
//                     "reward": { "category": shop category, "products": [ product id, ... ] } }, ... ]
// The user's value and claimed thresholds are not in it: they stay on the device (AchievementsController).
using System.Collections.Generic;
using AlreNor.Libs.JSON;

namespace AlreNor.Services.MetaGame.Achievements.Model
{
    public class Achievement
    {
        public string Id { get; private set; }

        public List<AchievementThreshold> Thresholds { get; private set; }

        /// <summary>
        /// The player's value, read from the device each time.
        /// </summary>
        public int UserValue
        {
            get { return AchievementsController.GetUserValue(Id); }
        }

        public Achievement(string id, JSONObject json)
        {
            Id = id;
            Thresholds = new List<AchievementThreshold>();
            foreach (JSONNode node in json["thresholds"].AsArray.Children)
            {
                Thresholds.Add(new AchievementThreshold(this, node.AsObject));
            }
        }
    }
}
