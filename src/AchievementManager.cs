/*
 * Wraps AchievementsController for the game. Init fetches the achievement catalogue once, and
 * isReady reports whether it has arrived. The other methods forward to the controller and reshape
 * its promises. MyShopManager waits on isReady before it fills the shop.
 */
using System.Collections.Generic;
using AlreNor.Libs.JSON;
using RSG;
using UnityEngine;
using AlreNor.Services.MetaGame.Achievements;
using AlreNor.Services.MetaGame.Achievements.Model;
using Sirenix.OdinInspector;
using AlreNor.Services.MetaGame.Shop;
using Shell.Tools.Extensions;

public class AchievementManager : Singleton<AchievementManager> {
	AchievementsCatalogue catalogue;

	public void Init() {
		AchievementsController.GetAll().Then(c => {
			catalogue = c;
		});
	}

	public bool isReady() {
		return catalogue != null;
	}

	/// <summary>
	/// Sets the user value and claims in one request. The result is never null: an empty list
	/// stands for a reward that carries no products.
	/// </summary>
	public IPromise<List<ShopProduct>> SendAchievement(string achievementName, int value = 1, bool claimFromScratch = true) {
		return AchievementsController.SetUserValueAndClaim(achievementName, value, claimFromScratch).Then(reward => {
			if (reward.Products != null && reward.Products.Count > 0) {
				return reward.Products;
			}
			return new List<ShopProduct>();
		});
	}

	[Button]
	void SetAchievementValue(string achievementName, int value) {
		SendAchievement(achievementName, value, true).Then(a => {
			Debug.Log("DONE !");
		});
	}

	public IPromise<int> GetAchievementUserValue(string achievementName) {
		return AchievementsController.GetOne(achievementName).Then(a => a.UserValue);
	}
}
