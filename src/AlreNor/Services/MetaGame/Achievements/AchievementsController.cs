using System;
using System.Collections.Generic;
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.MetaGame.Achievements.Model;
using AlreNor.Services.MetaGame.Shop;
using RSG;

namespace AlreNor.Services.MetaGame.Achievements
{
    /// <summary>
    /// The catalogue comes from the game server. The player's values and claimed thresholds stay on
    /// the device, in DataCache under UserDataKey: { id: { "value": int, "claimed": [threshold values] } }.
    /// </summary>
    public static class AchievementsController
    {
        const string UserDataKey = "ACHIEVEMENTS_USER_DATA";

        static AchievementsCatalogue catalogue;

        /// <summary>
        /// Loaded from the server once per run, or again with forceReset.
        /// </summary>
        public static IPromise<AchievementsCatalogue> GetAll(bool forceReset = false)
        {
            if (catalogue != null && !forceReset)
                return Promise<AchievementsCatalogue>.Resolved(catalogue);

            return DataLoader.GetOne<AchievementsCatalogue>("/public/achievements/get", "achievements", new JSONObject()).Then(loaded =>
            {
                catalogue = loaded;
                return loaded;
            });
        }

        public static IPromise<Achievement> GetOne(string id)
        {
            return GetAll().Then(all => all.Achievements[id]);
        }

        /// <summary>
        /// Sets the player's value, then claims thresholds: with claimFromScratch every unclaimed one
        /// up to the value, otherwise only those this change goes past. Resolves with the products
        /// the claimed thresholds unlock; rejects when nothing is newly claimed.
        /// </summary>
        public static IPromise<AchievementReward> SetUserValueAndClaim(string id, int value, bool claimFromScratch)
        {
            return GetOne(id).Then(achievement =>
            {
                int previous = achievement.UserValue;
                JSONObject userData = LoadUserData();
                JSONObject entry = userData[id].AsObject;
                entry["value"] = value;
                userData[id] = entry;
                DataCache.CacheValue(UserDataKey, userData);

                var claimed = new HashSet<int>();
                foreach (JSONNode node in entry["claimed"].AsArray.Children)
                {
                    claimed.Add(node.AsInt);
                }

                var toClaim = new List<AchievementThreshold>();
                foreach (AchievementThreshold threshold in achievement.Thresholds)
                {
                    if (threshold.ThresholdValue <= value && (claimFromScratch || threshold.ThresholdValue > previous)
                        && !claimed.Contains(threshold.ThresholdValue))
                    {
                        toClaim.Add(threshold);
                    }
                }

                if (toClaim.Count == 0)
                    return Promise<AchievementReward>.Rejected(new Exception("Nothing to claim for " + id + " at " + value));

                return Claim(id, toClaim);
            });
        }

        public static IPromise<AchievementReward> IncrementUserValueAndClaim(string id, int amount)
        {
            return GetOne(id).Then(achievement => SetUserValueAndClaim(id, achievement.UserValue + amount, false));
        }

        internal static int GetUserValue(string id)
        {
            return LoadUserData()[id].AsObject["value"].AsInt;
        }

        /// <summary>
        /// Unlocks the thresholds' products one after the other; the thresholds count as claimed
        /// only once every unlock succeeded.
        /// </summary>
        static IPromise<AchievementReward> Claim(string id, List<AchievementThreshold> thresholds)
        {
            IPromise<AchievementReward> claim = Promise<AchievementReward>.Resolved(new AchievementReward());
            foreach (AchievementThreshold threshold in thresholds)
            {
                foreach (string productId in threshold.RewardProductIds)
                {
                    claim = claim.Then(reward => ShopController.UnlockShopProduct(threshold.RewardCategory, productId, 1, CURRENCY.NONE).Then(product =>
                    {
                        reward.Products.Add(product);
                        return reward;
                    }));
                }
            }

            return claim.Then(reward =>
            {
                JSONObject userData = LoadUserData();
                JSONObject entry = userData[id].AsObject;
                JSONArray claimed = entry["claimed"].AsArray;
                foreach (AchievementThreshold threshold in thresholds)
                {
                    claimed.Add(threshold.ThresholdValue);
                }
                entry["claimed"] = claimed;
                userData[id] = entry;
                DataCache.CacheValue(UserDataKey, userData);
                return reward;
            });
        }

        static JSONObject LoadUserData()
        {
            return DataCache.GetValue(UserDataKey, new JSONObject()).AsObject;
        }
    }
}
