// Analytics events, read from what the provider stand-ins log: AdsEvents keys and parameters, which
// providers get an event, and how each maps it (Unity and Facebook split "a:b" keys, GameAnalytics progressions).
using System.Collections.Generic;
using AlreNor.Libs.JSON;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.MetaGame.CrossPromotion;
using Xunit;
using static AlreNor.Services.ExternalServices.Analytics.AnalyticsCenter;

public class AnalyticsTests : EngineTest
{
	/// <summary>
	/// Ad events carry the interstitial count at the time they are sent. Expected lines are
	/// therefore built from the live static rather than a fixed number.
	/// </summary>
	static string Index => "inter index=" + AdsCenter.NbInterstitialShown;

	[Fact]
	public void Ad_print_event_reaches_Unity_Facebook_and_GameAnalytics()
	{
		// Providers log the same event in different shapes. Unity gets value=1 among its
		// parameters, Facebook gets the value as a separate field, and GameAnalytics gets only the
		// key and the value.
		AdsEvents.InterstitialPrint("END_GAMES");
		Assert.Equal(new[]
		{
			"[Analytics] print interstitial {location=END_GAMES, " + Index + ", value=1}",
			"[Facebook] LogAppEvent print interstitial 1 {location=END_GAMES, " + Index + "}",
			"[GameAnalytics] Design print interstitial 1",
		}, Logs);
	}

	[Fact]
	public void Ad_event_keys_carry_type_value_and_merged_parameters()
	{
		// This dictionary is the caller's own. The check at the end shows that BannerFailed writes
		// the error into it rather than into a copy.
		var parameters = new Dictionary<string, object> { { "network", "is" } };
		AdsEvents.BannerFailed("no fill", parameters);
		AdsEvents.RewardedLoadingRetry(3);
		AdsEvents.BannerPrint();
		AdsEvents.AdsInitialization(INIT_STATE.DONE);
		// The cross-promotion event takes the app's name from the model's JSON and the location
		// from the argument.
		var promo = new CrossPromotionModel((JSONObject)JSONNode.Parse("{\"name\":\"Toast Tower\"}"), CROSSPROMOTION_FORMAT.POPUP);
		AdsEvents.PrintCrossPromotion(promo, "home");
		// Only the Unity lines are compared, and they follow the order of the calls.
		var unity = Logs.FindAll(l => l.StartsWith("[Analytics]"));
		Assert.Equal(new[]
		{
			"[Analytics] fail banner {" + Index + ", network=is, error=no fill, value=1}",
			"[Analytics] Request retry rewarded {" + Index + ", value=3}",
			"[Analytics] print banner {" + Index + ", value=1}",
			"[Analytics] ads initialization DONE {value=1}",
			"[Analytics] print CP popup {location=home, " + Index + ", name=Toast Tower, value=1}",
		}, unity);
		Assert.Equal("no fill", parameters["error"]);
	}

	[Fact]
	public void Providers_get_only_their_flagged_events_each_mapped_its_own_way()
	{
		// Flags pick the providers. Unity splits "a:b:c" into name and key2, and Facebook splits
		// "a:b" into name. GameAnalytics keeps the whole key. The Firebase flag adds no line among
		// the first four.
		SendEvent("open_menu:Shop:Skins", null, PROVIDERS.UNITY);
		SendEvent("open_menu:Shop", null, PROVIDERS.FACEBOOK);
		SendEvent("coins:gold", 5, null, PROVIDERS.FACEBOOK);
		SendEvent("coins:gold", 5, null, PROVIDERS.GAME_ANALYTICS | PROVIDERS.FIREBASE);
		GameEvents.StartGame("Stage", 3, "basic");
		GameEvents.EndGame(COMPLETION_STATUS.FAIL, 7, "dead", 0);
		GameEvents.EndGame(COMPLETION_STATUS.COMPLETE, 0, "none", 1);
		// GetRange(0, 4) limits the exact comparison to the four SendEvent lines; the game events
		// come after them.
		Assert.Equal(new[]
		{
			"[Analytics] open_menu {name=Shop, key2=Skins}",
			"[Facebook] LogAppEvent open_menu  {name=Shop}",
			"[Facebook] LogAppEvent coins 5 {name=gold}",
			"[GameAnalytics] Design coins:gold 5",
		}, Logs.GetRange(0, 4));
		// The progression is Stage:3 from StartGame, and both EndGame calls reuse it. The score is
		// logged as passed: 7 on fail, 0 on complete.
		Assert.Contains("[GameAnalytics] Progression Start Stage:3: score 0", Logs);
		Assert.Contains("[GameAnalytics] Progression Fail Stage:3: score 7", Logs);
		Assert.Contains("[GameAnalytics] Progression Complete Stage:3: score 0", Logs);
	}
}
