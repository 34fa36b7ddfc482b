// Save modules (score, shop, iap, global) cached and restored through DataCache (the shop's ownership rules
// built on them are in GameTests' shop test).
using AlreNor.Libs.JSON;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.DevTools.Cache;
using Xunit;

public class SaveModuleTests : EngineTest
{
	[Fact]
	public void Score_module_keeps_the_score_and_best_per_rank_across_a_restore()
	{
		var score = new ScoreSaveModule { Score = 5 };  // no key yet: Save caches nothing
		// Restoring from a key with nothing cached resets the unsaved Score of 5 back to 0.
		score.Restore("USER_DATA_score");
		Assert.Equal(0, score.Score);
		score.SetBestScore(12, "weekly");
		score.SetBestScore(7);
		score.Score = 30;  // saves under the restored key

		var again = new ScoreSaveModule();
		again.Restore("USER_DATA_score");
		again.Init(again.ToJSON());  // a second Init does not duplicate the ranks
		Assert.Equal(30, again.Score);
		Assert.Equal(12, again.GetBestScore("weekly"));
		Assert.Equal(7, again.GetBestScore());
		// A rank that was never set reads as 0.
		Assert.Equal(0, again.GetBestScore("monthly"));
	}

	[Fact]
	public void Shop_module_activates_only_unlocked_ids_and_saves_each_once()
	{
		var shop = new ShopSaveModule();
		shop.Restore("SHOP_test");
		Assert.Equal(0, shop.ToJSON().Count);
		// "a" is not unlocked yet, so this activation is ignored and Activated stays null.
		shop.Activate("a");
		Assert.Null(shop.Activated);
		shop.Unlock("a");
		// The second Unlock of "a" is not stored again, so the restored list below holds two ids,
		// not three.
		shop.Unlock("a");
		shop.Unlock("b");
		shop.Activate("b");
		// "c" was never unlocked, so "b" stays the active id.
		shop.Activate("c");
		Assert.True(shop.IsActive("b") && !shop.IsActive("a") && shop.IsUnlocked("a"));
		shop.Save();

		var again = new ShopSaveModule();
		again.Restore("SHOP_test");
		Assert.Equal("b", again.Activated);
		Assert.Equal(2, again.ToJSON()["unlocked_elements"].Count);
		// With true, the module comes back empty: no activated id and no unlocked ids, even though
		// "SHOP_test" still holds the save.
		again.Restore("SHOP_test", true);
		Assert.Null(again.Activated);
		Assert.False(again.IsUnlocked("a"));
	}

	[Fact]
	public void Iap_and_global_modules_and_DataSave_round_trip_and_read_missing_keys_as_defaults()
	{
		var iap = new IapSaveModule();
		iap.Restore("USER_DATA_iap");
		Assert.False(iap.NoAds);
		iap.NoAds = true;
		iap.Save();
		var iapAgain = new IapSaveModule();
		iapAgain.Restore("USER_DATA_iap");
		Assert.True(iapAgain.NoAds);
		// Reset drops the restored NoAds flag back to its default of false.
		iapAgain.Reset();
		Assert.False(iapAgain.NoAds);

		var global = new GlobalSaveModule();
		global.Init((JSONObject)JSONNode.Parse("{\"level\":3,\"name\":\"sam\"}"));
		// Cache writes the global module under an explicit key; the Restore below reads it back
		// from that key.
		global.Cache("USER_DATA_default");
		var globalAgain = new GlobalSaveModule();
		globalAgain.Restore("USER_DATA_default");
		Assert.Equal(3, globalAgain.ToJSON()["level"].AsInt);
		Assert.Equal("sam", globalAgain.ToJSON()["name"].AsString);

		// Saves written before a key existed read as defaults.
		var empty = new JSONObject();
		var score = new ScoreSaveModule();
		score.Init(empty);
		var shop = new ShopSaveModule();
		shop.Reset();
		shop.Init(empty);
		// This iap instance had NoAds set to true above, so a false result shows that Init with no
		// key overwrites it with the default.
		iap.Init(empty);
		Assert.Equal(0, score.Score + score.GetBestScore());
		Assert.Null(shop.Activated);
		Assert.False(iap.NoAds);

		DataSave.Set("NO_ADS", true);
		DataSave.Set("LevelIndex", 4);
		Assert.True(DataSave.Get<bool>("NO_ADS"));
		Assert.Equal(4, DataSave.Get<int>("LevelIndex"));
		// A key that was never set gives the supplied default, here 9.
		Assert.Equal(9, DataSave.Get("missing", 9));
		DataCache.RemoveAll();
		// After RemoveAll, a bool read with no default falls back to false.
		Assert.False(DataSave.Get<bool>("NO_ADS"));
	}
}
