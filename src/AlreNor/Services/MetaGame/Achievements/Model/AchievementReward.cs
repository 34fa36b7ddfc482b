using System.Collections.Generic;
using AlreNor.Services.MetaGame.Shop;

namespace AlreNor.Services.MetaGame.Achievements.Model
{
    /// <summary>
    /// What a claim gave: the shop products it unlocked.
    /// </summary>
    public class AchievementReward
    {
        public List<ShopProduct> Products { get; private set; }

        public AchievementReward()
        {
            Products = new List<ShopProduct>();
        }
    }
}
