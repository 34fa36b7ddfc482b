// JSON of a product, one entry of its category's "products":
//   "id"         product id (string), unique in the category
//   "name"       display name
//   "icon_url"   URL of its icon image
//   "order"      position in the shop (int, ascending)
//   "skin_type"  the game's Shop.SkinType as an int (None -1, Default 0, Rewarded 1, Custom1 4);
//                read by whoever builds the game's skin scriptables, not by this class.
// An achievement threshold belongs to the product when its reward lists the product (see Achievement.cs).
using AlreNor.Libs.JSON;
using AlreNor.Services.MetaGame.Achievements;
using AlreNor.Services.MetaGame.Achievements.Model;
using RSG;

namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// A product of a shop category. Ownership is client-side, in the category's ShopSaveModule.
    /// </summary>
    public class ShopProduct
    {
        public string Category { get; private set; }
        public string ProductId { get; private set; }
        public string Name { get; private set; }
        public string IconURL { get; private set; }
        public int Order { get; private set; }

        public bool IsOwned
        {
            get { return ShopController.GetSaveModule(Category).IsUnlocked(ProductId); }
        }

        public ShopProduct(string category, JSONObject json)
        {
            Category = category;
            ProductId = json["id"].AsString;
            Name = json["name"].AsString;
            IconURL = json["icon_url"].AsString;
            Order = json["order"].AsInt;
        }

        /// <summary>
        /// Resolves with the achievement threshold whose reward unlocks this product, or null when
        /// none does. forceReset reloads the achievements from the server.
        /// </summary>
        public IPromise<AchievementThreshold> GetAchievementThreshold(bool forceReset)
        {
            return AchievementsController.GetAll(forceReset).Then(catalogue =>
            {
                foreach (Achievement achievement in catalogue.Achievements.Values)
                {
                    foreach (AchievementThreshold threshold in achievement.Thresholds)
                    {
                        if (threshold.RewardCategory == Category && threshold.RewardProductIds.Contains(ProductId))
                            return threshold;
                    }
                }
                return null;
            });
        }
    }
}
