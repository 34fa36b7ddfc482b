// AchievementManager's claims (crossing a threshold or from scratch) and the MyShopManager /
// MySkin / MyPlayerCell shop variant, built as a scene would hold it.
using System.Collections.Generic;
using System.Linq;
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.MetaGame.Shop;
using Shop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopVariantTests : EngineTest
{
	/// <summary>
	/// Reduces claimed products to their ids, so the tests can compare claims as ordered id lists.
	/// </summary>
	static IEnumerable<string> Ids(List<ShopProduct> products) => products.Select(p => p.ProductId);

	[Fact]
	public void Achievements_claim_crossed_thresholds_or_all_unclaimed_ones_from_scratch()
	{
		AchievementManager achievements = AchievementManager.Instance;
		achievements.Init();
		// Claims are only sent after Init finishes, so the test waits up to 5 seconds for isReady.
		Assert.True(EngineHost.RunUntil(achievements.isReady, 5f));
		// Reaching 5 with false claims only the threshold that this value crosses.
		Assert.Equal(new[] { "hotdog" }, Ids(Await(achievements.SendAchievement("level_reached", 5, false))));
		// A value of 6 crosses no new threshold, so a claim with false is rejected.
		Fails(achievements.SendAchievement("level_reached", 6, false));
		// With the default flag, every unclaimed threshold up to 20 is claimed at once, here two
		// products.
		Assert.Equal(new[] { "frankfurter", "salami" }, Ids(Await(achievements.SendAchievement("level_reached", 20))));
		Assert.Equal(20, Await(achievements.GetAchievementUserValue("level_reached")));

		DataCache.CacheValue("ACHIEVEMENTS_USER_DATA", JSONNode.Parse("{\"no_ads\":{\"value\":1}}"));  // reached before it was claimed
		// The stored value is already 1, so sending 1 with false crosses nothing and fails.
		Fails(achievements.SendAchievement("no_ads", 1, false));
		Assert.Equal(new[] { "golden" }, Ids(Await(achievements.SendAchievement("no_ads", 1))));
		// A claimed achievement product becomes owned in the "skins" category.
		Assert.True(Await(ShopController.GetCategory("skins")).Products["golden"].IsOwned);
	}

	[Fact]
	public void My_shop_fills_its_cells_and_a_rewarded_ad_unlocks_and_activates_a_locked_skin()
	{
		// The locked skin below is unlocked through a rewarded ad, so both ads must be loaded
		// first.
		Ads();
		var prefabs = new GameObject("Prefabs");
		// Keeping the parent inactive keeps the prefab cell from running in Unity, so only its
		// copies act.
		prefabs.SetActive(false);
		var cell = new GameObject("Cell").AddComponent<MyPlayerCell>();
		cell.transform.SetParent(prefabs.transform);
		cell.skinName = new GameObject("Name").AddComponent<Text>();
		cell.skinName.transform.SetParent(cell.transform);
		cell.StatusesAccordingToMode = new Dictionary<PlayerCell<MyPlayerCell, MySkin>.Mode, PlayerCell<MyPlayerCell, MySkin>.ObjAndTextRefs>();

		var shop = new GameObject("Shop").AddComponent<MyShopManager>();
		shop.playerCellPrefab = cell;
		// One holder transform per skin type; each cell goes under the holder of its skin's type.
		shop.playerCellHolder = new[] { SkinType.Default, SkinType.Rewarded, SkinType.Custom1 }.ToDictionary(t => t, t => new GameObject(t.ToString()).transform);
		shop.SkinScriptables = new List<PlayerSkinScriptable>();
		// Four type-0 skins, two type-1 and one type-4 give the expected child counts (4, 2, 1) of
		// the Default, Rewarded and Custom1 holders.
		foreach (var (id, type) in new[] { ("basic", 0), ("chorizo", 1), ("merguez", 1), ("hotdog", 0), ("frankfurter", 0), ("salami", 0), ("golden", 4) })
		{
			var skin = ScriptableObject.CreateInstance<MyPlayerSkinScriptable>();
			(skin.name, skin.type) = (id, (SkinType)type);
			shop.SkinScriptables.Add(skin);
		}
		// Filling is not finished at once, so the test runs frames until filled is set.
		Assert.True(EngineHost.RunUntil(() => shop.filled, 5f));
		Assert.Equal((4, 2, 1), (shop.playerCellHolder[SkinType.Default].childCount, shop.playerCellHolder[SkinType.Rewarded].childCount,
			shop.playerCellHolder[SkinType.Custom1].childCount));
		// With no selection made yet, the first skin, "basic", starts selected.
		Assert.Equal("basic", shop.selected.product.ProductId);
		var chorizo = (MyPlayerCell)shop.GetSkinWithId("chorizo").cell;
		// The cell shows the id with a capitalised first letter.
		Assert.Equal("Chorizo", chorizo.skinName.text);

		chorizo.Select();
		// The unlock only completes after the ad, so the test waits up to 3 seconds for the
		// selection to change.
		Assert.True(EngineHost.RunUntil(() => shop.selected.product.ProductId == "chorizo", 3f));
		Assert.True(shop.selected.product.IsOwned);
		Assert.Equal("basic", Await(ShopController.GetCategoryActivated("skins")).ProductId);  // activated, not selected in the save
	}
}
