// The ads centre's pacing and its interstitial, rewarded and banner flows on the ad network stand-in.
// AdsCenter is static for the process: each test takes it loaded from Ads() and puts back what it changes.
using System;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.Security;
using UnityEngine;
using Xunit;

public class AdsTests : EngineTest
{
	[Fact]
	public void Loaded_interstitial_and_rewarded_ads_are_shown()
	{
		AdsCenter ads = Ads();
		AdsCenter.SetLoadingScreen(null, null);
		// NbInterstitialShown is a static shared by every test in the process, so the check is
		// relative to the count read just before the display.
		int shown = AdsCenter.NbInterstitialShown;
		Assert.True(Await(ads.DisplayInterstitial(AD_LOCATION.END_GAMES)));
		Assert.Equal(shown + 1, AdsCenter.NbInterstitialShown);

		// A rewarded display resolves to an ActionToken. The token's action_id is the
		// DISPLAY_REWARDED name and it carries a non-empty token.
		ActionToken token = Await(ads.DisplayRewarded("skip level"));
		Assert.Equal(ACTION_ID.DISPLAY_REWARDED.ToString(), token.action_id);
		Assert.False(string.IsNullOrEmpty(token.action_token));
	}

	[Fact]
	public void Interstitial_pacing_follows_min_delay_game_count_and_max_delay()
	{
		AdsCenter ads = Ads();
		try
		{
			// The bounds are shrunk to 1 s min, 3 s max and 3 games so that EngineHost.Advance can
			// cross each one quickly. The finally puts back 20, 30 and 3, the values the other
			// tests expect on the shared centre.
			ads.SetMinDelayBetweenInterstitial(1);
			ads.SetMaxDelayBetweenInterstitial(3);
			ads.SetNbOfGamesBetweenInterstitial(3);
			ads.MarkVideoAdsShown(AD_TYPE.Rewarded, "test");  // a rewarded ad restarts the pacing too
			Assert.False(ads.ShouldPlayInterstitial());
			EngineHost.Advance(1.2f);
			Assert.False(ads.ShouldPlayInterstitial());
			// Each end-game display made before the game count is reached resolves false, and no
			// ad is shown.
			Assert.False(Await(ads.DisplayEndGameInterstitial()));
			Assert.False(Await(ads.DisplayEndGameInterstitial()));
			Assert.True(ads.ShouldPlayInterstitial());  // the third game

			ads.MarkVideoAdsShown(AD_TYPE.Rewarded);
			ads.SetNbOfGamesBetweenInterstitial(1);
			Assert.False(ads.ShouldPlayInterstitial());  // the min delay overrides the game count
			EngineHost.Advance(1.2f);
			Assert.True(ads.ShouldPlayInterstitial());
			// With the game count raised to 100, only the max delay can allow the ad. Time since
			// the reset is 1.2 + 2 = 3.2 s, which is past the 3 s max, so the check turns true.
			ads.SetNbOfGamesBetweenInterstitial(100);
			Assert.False(ads.ShouldPlayInterstitial());
			EngineHost.Advance(2f);
			Assert.True(ads.ShouldPlayInterstitial());  // past the max delay
		}
		finally
		{
			ads.SetMinDelayBetweenInterstitial(20);
			ads.SetMaxDelayBetweenInterstitial(30);
			ads.SetNbOfGamesBetweenInterstitial(3);
		}
	}

	[Fact]
	public void Interstitial_not_loaded_fails_at_once_or_waits_behind_the_loading_screen_until_the_timeout()
	{
		AdsCenter ads = Ads();
		var canvas = new GameObject("Canvas").transform;
		var loader = new GameObject("Loader");
		try
		{
			AdsCenter.SetLoadingScreen(null, null);
			Await(ads.DisplayInterstitial());  // the next one reloads after the close
			Assert.False(ads.IsInterstitialReady);
			// With no loader set, a display of an interstitial that is not ready rejects with a
			// TimeoutException within 0.1 s.
			Assert.IsType<TimeoutException>(Fails(ads.DisplayInterstitial(), 0.1f));

			AdsCenter.SetLoadingScreen(loader, canvas);
			int shown = AdsCenter.NbInterstitialShown;
			// While it waits, the display puts the loader under the canvas (one child) and takes
			// it away once the reloaded ad is shown.
			var display = ads.DisplayInterstitial();
			Assert.Equal(1, canvas.childCount);
			Assert.True(Await(display));
			Assert.Equal(shown + 1, AdsCenter.NbInterstitialShown);
			Assert.Equal(0, canvas.childCount);

			// With a timeout of 0 the wait gives up at once and the loader is removed by the next
			// frame. The ad that loads afterwards stays ready, and the shown count does not
			// change.
			AdsCenter.TimeOutSecond = 0;
			Assert.IsType<TimeoutException>(Fails(ads.DisplayInterstitial(), 0.3f));
			EngineHost.Frame();
			Assert.Equal(0, canvas.childCount);
			Assert.True(EngineHost.RunUntil(() => ads.IsInterstitialReady, 1f));
			EngineHost.Advance(1.5f);
			Assert.True(ads.IsInterstitialReady);  // the late load was not shown
			Assert.Equal(shown + 1, AdsCenter.NbInterstitialShown);
		}
		finally
		{
			// The statics are shared, so the finally restores a 10 s timeout and no loader for the
			// other tests.
			AdsCenter.TimeOutSecond = 10;
			AdsCenter.SetLoadingScreen(null, null);
		}
	}

	[Fact]
	public void Rewarded_not_loaded_gives_no_token_or_waits_behind_the_loading_screen_until_the_timeout()
	{
		AdsCenter ads = Ads();
		var canvas = new GameObject("Canvas").transform;
		try
		{
			AdsCenter.SetLoadingScreen(null, null);
			Assert.NotNull(Await(ads.DisplayRewarded()));  // the next video loads 0.2 s after this resolves
			// Awaited for only 0.1 s, the next rewarded display resolves null because no video has
			// loaded yet.
			Assert.Null(Await(ads.DisplayRewarded(), 0.1f));

			AdsCenter.SetLoadingScreen(new GameObject("Loader"), canvas);
			// With a loader set, the display waits behind it for the 0.2 s load and removes the
			// loader when it finishes.
			Await(ads.DisplayRewarded("shop"), 3f);
			Assert.Equal(0, canvas.childCount);

			AdsCenter.TimeOutSecond = 0;
			Assert.IsType<TimeoutException>(Fails(ads.DisplayRewarded(), 0.15f));
		}
		finally
		{
			AdsCenter.TimeOutSecond = 10;
			AdsCenter.SetLoadingScreen(null, null);
		}
	}

	[Fact]
	public void Failed_interstitial_load_is_retried_after_the_back_off_delay()
	{
		AdsCenter ads = Ads();
		AdsCenter.SetLoadingScreen(null, null);
		// The display starts before LoadsFail is set, so the ad already loaded is still shown and
		// only the reload after the close fails. A direct load 0.6 s later fails as well.
		var display = ads.DisplayInterstitial();
		IronSource.LoadsFail = true;  // the reload after the close fails
		Await(display);
		EngineHost.Advance(0.6f);
		Assert.False(Await(ads.LoadInterstitial()));

		IronSource.LoadsFail = false;
		// Once loads work again, 0.9 s more is not enough for the retry. Within a further 1 s the
		// ad is ready, and the retry analytics event has been sent with value=1.
		EngineHost.Advance(0.9f);
		Assert.False(ads.IsInterstitialReady);
		Assert.True(EngineHost.RunUntil(() => ads.IsInterstitialReady, 1f));
		Assert.Contains(Logs, l => l.StartsWith("[Analytics] Request retry interstitial {") && l.EndsWith("value=1}"));
	}

	[Fact]
	public void Banner_shows_its_background_once_loaded_and_a_hide_during_the_load_waits_for_it()
	{
		AdsCenter ads = Ads();
		var background = new GameObject("BannerBackground").AddComponent<BannerBackGroundController>();
		// The background starts inactive and is only turned on once the banner has loaded, within
		// 1 s. HideBanner turns it off again.
		Assert.False(background.gameObject.activeSelf);
		Await(ads.DisplayBanner());
		Assert.True(ads.IsShowingBanner);
		Assert.True(EngineHost.RunUntil(() => background.gameObject.activeSelf, 1f));
		ads.HideBanner();
		Assert.False(ads.IsShowingBanner);
		Assert.False(background.gameObject.activeSelf);

		// The banner is hidden before its load completes. destroyBanner is logged once at the hide
		// and a second time when the late load arrives 0.6 s later.
		Await(ads.DisplayBanner());
		Logs.Clear();
		ads.HideBanner();
		Assert.Single(Logs, "[IronSource] destroyBanner");
		EngineHost.Advance(0.6f);
		Assert.Equal(2, Logs.FindAll(l => l == "[IronSource] destroyBanner").Count);
		Assert.False(background.gameObject.activeSelf);  // the late banner takes its background away too

		// The load fails while the banner is hidden. Allowing loads again and running 3 s shows
		// that no new loadBanner call is made.
		IronSource.LoadsFail = true;
		Await(ads.DisplayBanner());
		ads.HideBanner();
		Logs.Clear();
		EngineHost.Advance(0.6f);
		IronSource.LoadsFail = false;
		EngineHost.Advance(3f);
		Assert.DoesNotContain(Logs, l => l.StartsWith("[IronSource] loadBanner"));  // a failed load is not retried once hidden
		Assert.False(background.gameObject.activeSelf);
	}
}
