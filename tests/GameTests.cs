// The game played through the scene the host builds (SceneBuilder) and its typed commands (Commands),
// then the rules it rests on: interstitial pacing, rating prompts, skip offer, no-ads cadence and ownership.
using System.IO;
using System.Linq;
using System.Reflection;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.ExternalServices.IAP;
using AlreNor.Services.MetaGame.Money;
using AlreNor.Services.MetaGame.Money.Unity;
using AlreNor.Services.MetaGame.Shop;
using MobileConsole;
using SausageFlip;
using Shop;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using State = SausageFlip.GameController.GameState;

public class GameTests : EngineTest
{
	/// <summary>
	/// The singleton is read on every use because a scene reload (home, reset) replaces it with a
	/// new UIController.
	/// </summary>
	internal static UIController UI => SausageFlip.Singleton<UIController>.instance;
	internal static ShopManager<PhysicsPlayerCell, PhysicsSkin> Skins => ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance;
	/// <summary>
	/// Null whenever the consent pop-up is not in the scene.
	/// </summary>
	static GDPRPopup Gdpr() => Object.FindObjectOfType<GDPRPopup>();

	/// <summary>Starts the app on the device's saved values: the game's statics as a new process has them, the scene
	/// loaded until the shop is built and ads are loaded. The consent pop-up of the process's first start is closed
	/// (consent stays unknown) unless kept. Called again, it restarts the app on the same PlayerPrefs file.</summary>
	internal static void Launch(params (string key, object value)[] saved) => Launch(false, saved);

	internal static void Launch(bool keepGdpr, params (string key, object value)[] saved)
	{
		// The engine is reset first, then the game's statics are set back. These statics outlive a
		// scene, so without this the values from an earlier launch in the same process would carry
		// over.
		EngineHost.Reset();
		GameController.state = State.Home;
		GameController.isFirstGame = true;
		PhysicsShopManager.isBuilt = false;
		LogConsole.IsShown = false;
		// AdsCenter outlives launches. Its pacing and banner flag are reset so that ads shown by
		// earlier tests cannot decide whether an interstitial or banner appears now.
		if (AdsCenter.IsInitialized)
		{
			AdsCenter.Instance.MarkVideoAdsShown(AD_TYPE.Rewarded);  // pacing from scratch: no game counted, timer at 0
			typeof(AdsCenter).GetProperty("IsShowingBanner").SetValue(AdsCenter.Instance, false);
		}
		// Saved values are written before the scene loads so the game reads them as values kept
		// from an earlier run.
		foreach (var (key, value) in saved)
			DataSave.Set(key, value);
		Logs.Clear();
		SceneBuilder.Register();
		SceneManager.LoadScene(SceneBuilder.SceneName);
		// Either the shop is built and the consent pop-up is up, or the shop is built and an
		// interstitial is ready. The launch test shows that the pop-up holds back the interstitial
		// load until it is answered.
		Assert.True(EngineHost.RunUntil(() => PhysicsShopManager.isBuilt && (Gdpr() != null || AdsCenter.Instance.IsInterstitialReady), 10f));
		if (Gdpr() != null)
		{
			if (keepGdpr)
				return;
			Run("close");
		}
		// Tests after a launch count on both ad kinds being ready, for example to show the skip
		// button or a rewarded unlock.
		Assert.True(EngineHost.RunUntil(() => AdsCenter.Instance.IsInterstitialReady && AdsCenter.Instance.IsRewardedReady, 5f));
	}

	/// <summary>Typed commands, each followed by the host's settling (2 s).</summary>
	internal static void Run(params string[] lines)
	{
		foreach (string line in lines)
			Commands.Run(line);
	}

	/// <summary>A tap on a scene button that must be on screen, then one frame.</summary>
	internal static void Tap(string button)
	{
		// A button that is hidden or disabled fails the test with its name instead of being
		// clicked.
		Assert.True(SceneBuilder.Buttons[button].isActiveAndEnabled, button + " is not on screen");
		SceneBuilder.Buttons[button].onClick.Invoke();
		EngineHost.Frame();
	}

	/// <summary>Reaches the finish, then waits out the end of the level until the next one runs.</summary>
	internal static void FinishLevel()
	{
		Run("finish");
		// The end page runs on slowed time, so the wait is up to 3 s of engine time until the
		// state leaves EndGame.
		Assert.True(EngineHost.RunUntil(() => GameController.state != State.EndGame, 3f));
	}

	/// <summary>
	/// Spawned patterns are the spawner's children in order, with the clone suffix removed so they
	/// match the prefab names.
	/// </summary>
	internal static string[] Patterns() =>
		Object.FindObjectOfType<PatternSpawner>().transform.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToArray();

	static int SavedLevel => DataSave.Get<int>("levelIndex");
	static bool Owned(string id) => Skins.GetSkinWithId(id).product.IsOwned;
	static bool Logged(string start) => Logs.Any(l => l.StartsWith(start));
	static int Count(string line) => Logs.Count(l => l == line);

	[Fact]
	public void Launch_reports_the_saved_level_and_starts_consent_ads_iap_and_analytics()
	{
		// A new process: no ads centre, nothing listening to the ad network, no store opened (put back at the end).
		typeof(AdsCenter).GetProperty("Instance").SetValue(null, null);
		// The static event fields and the agent's private fields are nulled so that no handler or
		// state from earlier launches remains when the app starts.
		foreach (var field in typeof(IronSourceEvents).GetFields())
			field.SetValue(null, null);
		foreach (var field in typeof(IronSource).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
			field.SetValue(IronSource.Agent, null);
		// The IAP manager and store are saved and nulled so the launch opens the store again. The
		// finally restores them for the other tests.
		var iap = typeof(IAPManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
		var (manager, store, extensions) = (iap.GetValue(null), IAPManager.m_StoreController, IAPManager.m_StoreExtensionProvider);
		iap.SetValue(null, null);
		IAPManager.m_StoreController = null;
		try
		{
			// The pop-up is kept so the test can check that ads wait for the answer. Saved level
			// index 42 stands for a returning player.
			Launch(true, ("levelIndex", 42));
			// The custom pop-up comes first: the interstitial loads only once it is answered.
			Assert.NotNull(Gdpr());
			Assert.Equal(GDPREvents.CONSENT_TYPE.UNKNOWN, AdsCenter.Instance.GetGDPRConsent());
			Assert.False(Logged("[IronSource] loadInterstitial"));
			Run("accept");
			Assert.True(EngineHost.RunUntil(() => AdsCenter.Instance.IsInterstitialReady, 2f));
			// After the consent answer, the store holds a single product, the no-ads one.
			Assert.Equal(new[] { NoAds }, IAPManager.m_StoreController.products.all.Select(p => p.definition.id));
		}
		finally
		{
			iap.SetValue(null, manager);
			(IAPManager.m_StoreController, IAPManager.m_StoreExtensionProvider) = (store, extensions);
		}
		// The label shows the index plus one, 43, over the next multiple of ten, 50. In these
		// tests index 0 gives "1 / 10" and index 200 gives "201 / 210".
		Assert.EndsWith(" 43 / 50", UI.levelText.text);
		var colors = SausageFlip.Singleton<ColorController>.instance;
		// Theme index 1 is world 4 modulo 3 themes.
		Assert.Equal(colors.themes[1].backgroundColor, Camera.main.backgroundColor);  // world 4 wraps onto 3 themes
		Assert.True(UI.home.activeSelf);
		Assert.False(UI.inGame.activeSelf);
		Assert.Equal(State.Home, GameController.state);
		Assert.True(AdsCenter.Instance.IsRewardedReady);
		Assert.True(AdsCenter.Instance.IsShowingBanner);
		Assert.Contains("[Analytics] open_menu {name=Home}", Logs);
		Assert.Equal("basic", Skins.selected.product.ProductId);
		Assert.Equal("Player_basic(Clone)", UI.homeSpawner.transform.GetChild(0).name);
	}

	[Fact]
	public void Play_spawns_a_generated_level_with_the_selected_skin_followed_by_the_camera()
	{
		Launch(("levelIndex", 3));
		Tap("play");
		Assert.Equal(State.InGame, GameController.state);
		Assert.True(UI.inGame.activeSelf && !UI.home.activeSelf);
		string[] patterns = Patterns();
		Assert.Equal("Start", patterns[0]);
		Assert.Equal("Finish", patterns[^1]);
		// Level index 3 puts three to five patterns between Start and Finish.
		Assert.InRange(patterns.Length, 5, 7);
		Assert.All(patterns[1..^1], p => Assert.Contains(p, new[] { "Bumpers", "Glove", "Office", "Machine" }));  // Flow opens at 4

		var player = Object.FindObjectOfType<PatternSpawner>().GetComponentInChildren<SausageDash>();
		Assert.Equal("Player_basic(Clone)", player.name);
		var camera = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
		Assert.True(camera.enabled);
		Assert.Contains(camera.CameraTargets, t => t.TargetTransform == player.cameraTarget);
		Assert.Contains("[Analytics] start_game {progression01=Stage, progression02=3, character=Basic}", Logs);
		// The achievement is sent to the server, so pending requests are run before the reached
		// level, 3, is read back.
		EngineHost.RunUntilRequestsDone(2f);
		Assert.Equal(3, Await(AchievementManager.Instance.GetAchievementUserValue("level_reached")));
	}

	[Fact]
	public void Finish_saves_the_next_level_slows_time_shows_the_end_page_then_spawns_the_next_level()
	{
		Launch();
		Tap("play");
		// Finishing level index 0 saves index 1 at once and slows time below 0.1 while the end
		// page shows. Once it ends, time is back at 1 and index 1 spawns Start, Glove, Finish.
		Run("finish");
		Assert.Equal(State.EndGame, GameController.state);
		Assert.Equal(1, SavedLevel);
		Assert.True(Time.timeScale < 0.1f);
		Assert.True(UI.endGame.activeSelf);
		Assert.Contains("[Analytics] end_game {status=complete, progression01=Stage, progression02=0, score=0, reason=none, value=1}", Logs);

		Assert.True(EngineHost.RunUntil(() => GameController.state != State.EndGame, 3f));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(UI.endGame.activeSelf);
		Assert.EndsWith(" 2 / 10", UI.levelText.text);
		Assert.Equal(new[] { "Start", "Glove", "Finish" }, Patterns());
	}

	[Fact]
	public void Death_respawns_the_same_deck_and_skip_plays_a_rewarded_ad_then_finishes_the_level()
	{
		Launch(("levelIndex", 3));
		Tap("play");
		// The deck object is kept so the test can check that a death respawns the same level and
		// not a newly generated one.
		var deck = Object.FindObjectOfType<LevelController>().GetCurrentLevel();
		string[] patterns = Patterns();
		Run("die");
		Assert.Same(deck, Object.FindObjectOfType<LevelController>().GetCurrentLevel());
		Assert.Equal(patterns, Patterns());
		Assert.Equal(State.InGame, GameController.state);  // back from the end-game interstitial step
		// A death logs a failed end_game with reason Pit and value 0.
		Assert.Contains("[Analytics] end_game {status=fail, progression01=Stage, progression02=3, score=0, reason=Pit, value=0}", Logs);
		Assert.True(UI.skipButton.activeSelf);

		// Skip shows a rewarded video. The saved level then goes from 3 to 4 and the end page
		// appears with the skip button hidden.
		Run("skip");
		Assert.Contains("[IronSource] showRewardedVideo", Logs);
		Assert.Equal(4, SavedLevel);
		Assert.True(UI.endGame.activeSelf);
		Assert.False(UI.skipButton.activeSelf);
	}

	[Fact]
	public void Pause_and_resume_by_button_and_by_the_app_then_home_reloads_the_scene()
	{
		Launch();
		Tap("play");
		Tap("pause");
		Assert.Equal(State.Paused, GameController.state);
		Assert.True(UI.pauseMenu.activeSelf && !UI.inGame.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Tap("resume");
		Assert.Equal(State.InGame, GameController.state);
		Assert.True(UI.inGame.activeSelf && !UI.pauseMenu.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// EngineHost.Pause stands for the app losing and regaining focus; the game pauses and
		// resumes with it.
		EngineHost.Pause(true);
		Assert.Equal(State.Paused, GameController.state);
		EngineHost.Pause(false);
		Assert.Equal(State.InGame, GameController.state);

		// The old controller is kept to prove that home reloads the scene: after two frames the
		// singleton is a new object.
		var ui = UI;
		Tap("pause");
		Tap("home");
		EngineHost.Frame(2);
		Assert.NotSame(ui, UI);
		Assert.True(UI.home.activeSelf && !UI.pauseMenu.activeSelf);
		Assert.EndsWith(" 1 / 10", UI.levelText.text);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Shop_selects_owned_skins_unlocks_a_rewarded_one_offers_no_ads_for_the_custom_one()
	{
		Launch();
		// Shop page 0 is the one titled "Specials". There are seven skins, each with its cell
		// built.
		Run("shop 0");
		Assert.Equal(State.Shop, GameController.state);
		Assert.True(UI.shop.activeSelf);
		Assert.Equal(7, Skins.skins.Count);  // one per catalogue product
		Assert.All(Skins.skins, s => Assert.NotNull(s.cell));
		Assert.Equal("Specials", Skins.titleText.text);

		Run("tap hotdog");  // locked by an achievement: nothing to do from the shop
		ShopProduct hotdog = Skins.GetSkinWithId("hotdog").product;
		Assert.Same(hotdog, Await(ShopController.GetCategory("skins")).Products["hotdog"]);  // the catalogue is fetched once
		Fails(ShopController.ActivateProduct(hotdog));
		Fails(ShopController.UnlockShopProduct("skins", "hotdog", 10, CURRENCY.COINS));  // no coins
		Assert.False(hotdog.IsOwned);
		Assert.False(Logged("[IronSource] showRewardedVideo"));
		// A rewarded skin is unlocked by showing a rewarded video. It then becomes owned and
		// selected, and the server records it as the activated product of "skins".
		Run("tap chorizo");
		Assert.Contains("[IronSource] showRewardedVideo", Logs);
		Assert.True(Owned("chorizo"));
		Assert.Equal("chorizo", Skins.selected.product.ProductId);
		Assert.Equal("chorizo", Await(ShopController.GetCategoryActivated("skins")).ProductId);
		Run("tap basic");
		Assert.Equal("basic", Skins.selected.product.ProductId);
		// Selecting an owned skin vibrates.
		Assert.Contains("[Handheld] Vibrate", Logs);
		// Chorizo is selected again so that the home character after the shop closes is
		// Player_chorizo.
		Run("tap chorizo");

		Run("tap golden", "tap golden", "tap golden");  // the offer counts its calls (the levels' ones too): 3 from a fresh start
		Assert.True(UI.noAdsPopUp.isShown);
		Assert.False(Owned("golden"));
		// The first close dismisses the no-ads pop-up and the second closes the shop, which
		// returns to Home.
		Run("close", "close");
		Assert.False(UI.shop.activeSelf);
		Assert.Equal(State.Home, GameController.state);
		Assert.Equal("Player_chorizo(Clone)", UI.homeSpawner.transform.GetChild(0).name);
	}

	[Fact]
	public void Reaching_level_five_unlocks_the_hot_dog_and_equip_opens_the_shop_on_its_page()
	{
		// Index 4 means level 5 is played. Reaching it unlocks the hot dog skin and pauses the
		// game behind the new-skin pop-up; the frankfurter stays locked.
		Launch(("levelIndex", 4));
		Tap("play");
		Assert.True(EngineHost.RunUntil(() => UI.newSkinPopUp.gameObject.activeSelf, 2f));
		Assert.Equal(State.Paused, GameController.state);
		Assert.True(Owned("hotdog"));
		Assert.False(Owned("frankfurter"));

		Run("equip");
		Assert.Equal("hotdog", Skins.selected.product.ProductId);
		Assert.True(UI.shop.activeSelf);
		// Equip selects the skin and opens the shop on page 1, the page that holds it, closing the
		// pop-up.
		Assert.Equal(1, Skins.shopScrollView.CurrentPage);
		Assert.False(UI.newSkinPopUp.gameObject.activeSelf);
	}

	[Fact]
	public void Offers_after_a_level_free_skin_by_rewarded_ad_then_no_ads_bought_only_when_paid()
	{
		Launch();
		Tap("play");
		FinishLevel();
		Assert.True(UI.freeSkinPopUp.gameObject.activeSelf);  // the second level's offer
		Run("getskin");
		// The free-skin offer grants exactly one Rewarded skin and selects it.
		var offered = Skins.skins.Single(s => s.GetType() == SkinType.Rewarded && s.product.IsOwned);
		Assert.Same(offered, Skins.selected);

		Run("shop", "noads", "buy");
		Assert.True(UI.noAdsPopUp.isShown);
		Assert.False(AdsController.HasNoAds());
		Assert.True(AdsCenter.Instance.IsShowingBanner);
		try
		{
			StoreStandIn.PayPurchases = true;
			Run("buy");
		}
		finally
		{
			StoreStandIn.PayPurchases = false;
		}
		// A paid purchase grants no-ads, saves NO_ADS, hides the banner, closes the pop-up and
		// hides the shop's no-ads entry.
		Assert.True(AdsController.HasNoAds());
		Assert.False(AdsCenter.Instance.IsShowingBanner);
		Assert.True(DataSave.Get<bool>("NO_ADS"));
		Assert.True(Owned("golden"));  // the "no_ads" achievement's reward
		Assert.False(UI.noAdsPopUp.isShown);
		Assert.False(UI.noAdsShop.activeSelf);
	}

	[Fact]
	public void Gdpr_from_settings_records_each_answer_and_passes_it_to_the_ad_network()
	{
		Launch();
		// Refusing records DENIED, passes False to the network and closes the settings along with
		// the pop-up.
		Run("gdpr", "refuse");
		Assert.Equal(GDPREvents.CONSENT_TYPE.DENIED, AdsCenter.Instance.GetGDPRConsent());
		Assert.Contains("[IronSource] setConsent False", Logs);
		Assert.False(SceneBuilder.Buttons["closeSettings"].isActiveAndEnabled);  // an answer closes the settings
		Assert.Null(Gdpr());

		Run("gdpr", "accept");
		Assert.Equal(GDPREvents.CONSENT_TYPE.ACCEPTED, AdsCenter.Instance.GetGDPRConsent());
		Assert.Equal(1, Count("[IronSource] setConsent True"));

		// Closing without an answer records UNKNOWN but still passes True, as the existing comment
		// notes, and leaves the settings open.
		Run("gdpr", "close");
		Assert.Equal(GDPREvents.CONSENT_TYPE.UNKNOWN, AdsCenter.Instance.GetGDPRConsent());
		Assert.Equal(2, Count("[IronSource] setConsent True"));  // unknown is no refusal
		Assert.True(SceneBuilder.Buttons["closeSettings"].isActiveAndEnabled);
	}

	[Fact]
	public void Cross_promo_pops_up_with_a_server_app_whose_click_opens_its_store_link()
	{
		Launch(("levelIndex", 5));
		Tap("play");
		Assert.False(UI.crossPromoPopUp.activeSelf);  // never in the session's first game
		FinishLevel();
		Assert.True(UI.crossPromoPopUp.activeSelf);  // level index 6
		Assert.True(EngineHost.RunUntil(() => SceneBuilder.Buttons["crosspromo"].isActiveAndEnabled, 2f));
		Assert.Contains(Logs, l => l.StartsWith("[Analytics] print CP popup {") && l.Contains("name="));
		Run("crosspromo");
		// The click opens the store link of a promoted app, with the advertising_id query.
		Assert.Matches(@"^https://play\.google\.com/store/apps/details\?id=com\.alrenor\.\w+.*advertising_id=", EngineHost.LastOpenedUrl);
	}

	[Fact]
	public void Console_shows_on_developer_builds_and_reset_data_restarts_at_level_one()
	{
		try
		{
			// The console button only shows on a developer build. The install mode is a static, so
			// the finally puts back Store and hides the console.
			Application.installMode = ApplicationInstallMode.DeveloperBuild;
			Launch(("levelIndex", 7), ("NO_ADS", false));
			Assert.True(SceneBuilder.Buttons["console"].isActiveAndEnabled);
			Run("console");
			Assert.True(LogConsole.IsShown);
			var ui = UI;
			// Reset reloads the scene with a new UIController and deletes the saved keys, so the
			// label is back at level 1.
			Run("reset");
			Assert.NotSame(ui, UI);
			Assert.False(PlayerPrefs.HasKey("levelIndex"));
			Assert.False(PlayerPrefs.HasKey("NO_ADS"));
			Assert.EndsWith(" 1 / 10", UI.levelText.text);
		}
		finally
		{
			Application.installMode = ApplicationInstallMode.Store;
			LogConsole.IsShown = false;
		}
	}

	[Fact]
	public void Wallet_row_earns_and_pays_takes_the_server_balance_and_refuses_to_overdraw()
	{
		Launch();
		var amount = SceneBuilder.Wallet.CurrencyAmount;
		Assert.Equal("0", amount.text);
		server.BalancesPath = EngineHost.PlayerPrefsPath + ".balances";
		File.WriteAllText(server.BalancesPath, "{\"coins\":100}");  // kept by the server from an earlier run
		try
		{
			// Earning 30 on the kept 100 shows 130. Paying 131 is refused without a request and
			// the amount stays; paying 130 leaves 0, and the server writes that balance back to
			// the file.
			Run("earn 30");
			Assert.Equal("130", amount.text);
			Assert.Contains("enough COINS", Fails(MoneyController.Pay(CURRENCY.COINS, 131), 0f).Message);  // before any request
			Run("pay 131");
			Assert.Equal("130", amount.text);
			Run("pay 130");
			Assert.Equal("0", amount.text);
			Assert.Equal("{\"coins\":0}", File.ReadAllText(server.BalancesPath));
		}
		finally
		{
			File.Delete(server.BalancesPath);
			server.BalancesPath = null;
		}
		// IAP has no wallet, so paying in it rejects.
		Fails(MoneyController.Pay(CURRENCY.IAP, 1), 0f);  // no wallet for store purchases
		Assert.Equal("COINS", SceneBuilder.Wallet.CurrencyName.text);
		var bare = new GameObject("Bare").AddComponent<AmountCurrencyComponent>();
		bare.CurrencyLogo = bare.gameObject.AddComponent<UnityEngine.UI.Image>();
		// The test only needs Init to run without throwing when the name text and the currency
		// setting are both missing.
		bare.Init();  // no name text, and no setting for its currency
	}

	// Rules the game rests on.

	[Fact]
	public void Interstitial_comes_on_the_third_game_deaths_included_and_takes_the_level_offers_place()
	{
		Launch();
		// A min delay of 0 leaves the game count alone to decide. Two deaths plus the finish make
		// three games, and the interstitial comes on the third.
		AdsCenter.Instance.SetMinDelayBetweenInterstitial(0);
		try
		{
			Tap("play");
			Run("die", "die");
			Assert.False(Logged("[IronSource] showInterstitial"));
			int shown = AdsCenter.NbInterstitialShown;
			FinishLevel();
			Assert.Equal(1, Count("[IronSource] showInterstitial"));
			Assert.True(EngineHost.RunUntil(() => AdsCenter.NbInterstitialShown == shown + 1, 2f));
			Assert.False(UI.freeSkinPopUp.gameObject.activeSelf);  // due on this second level, but an ad was shown
		}
		finally
		{
			AdsCenter.Instance.SetMinDelayBetweenInterstitial(20);
		}
	}

	[Fact]
	public void Rating_prompt_is_forced_once_on_its_tagged_level_and_comes_every_tenth_level()
	{
		// The store URL that the prompt opens is built from the application identifier.
		string store = "https://play.google.com/store/apps/details?id=" + Application.identifier;
		// Finishing from index 2 reaches the tagged level. There the prompt is forced, opens the
		// store and saves alreadyRatedApp.
		Launch(("levelIndex", 2));
		Tap("play");
		FinishLevel();
		Assert.Contains("Rating prompt at End_Game: How big is the sausage ? / Rate Sausage Flip!", Logs);
		Assert.Equal(store, EngineHost.LastOpenedUrl);
		Assert.True(DataSave.Get<bool>("alreadyRatedApp"));

		// The relaunch keeps the PlayerPrefs file, so alreadyRatedApp is still set and the forced
		// prompt does not come again.
		Launch(("levelIndex", 2));
		Tap("play");
		FinishLevel();
		Assert.Null(EngineHost.LastOpenedUrl);

		// From index 9 the finish reaches level 10. The prompt opens the store again even though
		// the player has already rated.
		Launch(("levelIndex", 9));
		Tap("play");
		FinishLevel();
		Assert.Equal(store, EngineHost.LastOpenedUrl);
	}

	[Fact]
	public void Skip_is_offered_on_death_only_while_a_rewarded_ad_is_ready()
	{
		Launch();
		// With loads failing, showing the ready video leaves no rewarded ad ready, because the
		// reload after it fails.
		IronSource.LoadsFail = true;
		Assert.NotNull(Await(AdsCenter.Instance.DisplayRewarded("test"), 3f));
		Assert.False(AdsCenter.Instance.IsRewardedReady);
		Tap("play");
		Run("die");
		Assert.False(UI.skipButton.activeSelf);
		Object.FindObjectOfType<GameController>().SkipLevel();  // skip as the ad goes: no reward, play goes on
		EngineHost.Frame();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void No_ads_offer_comes_on_every_third_level_once_no_free_skin_is_left_and_hides_the_banner_meanwhile()
	{
		Launch();
		// Both rewarded skins are unlocked for free so that no free-skin offer is left to take the
		// no-ads offer's place.
		foreach (string id in new[] { "chorizo", "merguez" })
			Await(ShopController.UnlockShopProduct("skins", id, 1, CURRENCY.NONE));
		Tap("play");
		// The first finish (level 2) shows neither offer. The second finish (level 3) shows the
		// no-ads offer, pauses the game and hides the banner.
		FinishLevel();
		Assert.False(UI.noAdsPopUp.isShown || UI.freeSkinPopUp.gameObject.activeSelf);
		FinishLevel();
		Assert.True(UI.noAdsPopUp.isShown);
		Assert.Equal(State.Paused, GameController.state);
		Assert.False(AdsCenter.Instance.IsShowingBanner);
		Tap("noThanks");
		// 0.2 s lets the pop-up's close finish before the state and banner are checked.
		EngineHost.Advance(0.2f);
		Assert.False(UI.noAdsPopUp.isShown);
		Assert.Equal(State.InGame, GameController.state);
		Assert.True(AdsCenter.Instance.IsShowingBanner);
	}

	[Fact]
	public void Owned_no_ads_keeps_banner_offers_and_end_game_interstitials_off_and_grants_its_skin()
	{
		Launch(("NO_ADS", true));
		Assert.True(AdsController.HasNoAds());
		Assert.False(AdsCenter.Instance.IsShowingBanner);
		Assert.False(UI.noAdsButton.activeSelf || UI.noAdsShop.activeSelf);
		EngineHost.RunUntilRequestsDone(2f);
		Assert.True(Owned("golden"));

		AdsCenter.Instance.SetMinDelayBetweenInterstitial(0);
		try
		{
			Tap("play");
			// Three deaths with a min delay of 0 would reach the game count, yet an owned no-ads
			// shows no end-game interstitial.
			Run("die", "die", "die");
			Assert.False(Logged("[IronSource] showInterstitial"));
		}
		finally
		{
			AdsCenter.Instance.SetMinDelayBetweenInterstitial(20);
		}
	}

	[Fact]
	public void Levels_from_200_on_that_are_multiples_of_100_send_no_start_or_end_analytics()
	{
		// Index 200 is played as level 201. Neither its start nor its death sends start_game or
		// end_game.
		Launch(("levelIndex", 200));
		Tap("play");
		Run("die");
		Assert.False(Logged("[Analytics] start_game"));
		Assert.False(Logged("[Analytics] end_game"));
		Assert.EndsWith(" 201 / 210", UI.levelText.text);
	}
}
