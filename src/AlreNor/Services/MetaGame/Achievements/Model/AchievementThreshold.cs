/*
 * Reads one threshold entry of an achievement's JSON: the value to reach, its description, and a
 * reward naming a shop category and product ids. ShopProduct.GetAchievementThreshold links a
 * product to a threshold by matching RewardCategory to the product's category and finding its id
 * in RewardProductIds.
 */
using System.Collections.Generic;
using AlreNor.Libs.JSON;

namespace AlreNor.Services.MetaGame.Achievements.Model
{
    /// <summary>
    /// A value of an achievement to reach, and the shop products that reaching it unlocks.
    /// </summary>
    public class AchievementThreshold
    {
        public Achievement Achievement { get; private set; }
        public int ThresholdValue { get; private set; }
        public string Description { get; private set; }

        public string RewardCategory { get; private set; }
        public List<string> RewardProductIds { get; private set; }

        public AchievementThreshold(Achievement achievement, JSONObject json)
        {
            Achievement = achievement;
            ThresholdValue = json["value"].AsInt;
            Description = json["description"].AsString;

            JSONObject reward = json["reward"].AsObject;
            RewardCategory = reward["category"].AsString;
            RewardProductIds = new List<string>();
            // Ids keep the array's order, and an empty array leaves the list empty.
            foreach (JSONNode node in reward["products"].AsArray.Children)
            {
                RewardProductIds.Add(node.AsString);
            }
        }
    }
}
