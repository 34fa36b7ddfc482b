// Cross promotion data from the game server: parsing and its checks, the weighted pick, click links
// with their query string, creatives, and the interstitial scene.
using System.Collections.Generic;
using System.Linq;
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Request;
using AlreNor.Services.GamingCloud;
using AlreNor.Services.MetaGame.CrossPromotion;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static AlreNor.Services.MetaGame.CrossPromotion.CrossPromotionController;

public class CrossPromotionTests : EngineTest
{
	/// <summary>
	/// The smallest link config that InitWithCheck accepts: a links object with one android entry.
	/// </summary>
	const string Links = "\"cross_promotion_config\":{\"links\":{\"android\":\"https://play/x\"}}";

	static JSONObject Json(string text) => (JSONObject)JSONNode.Parse(text);

	/// <summary>
	/// Builds a popup model with only a name, a weight and the fields the checks require, so the
	/// weighted pick can be tested without the server.
	/// </summary>
	static CrossPromotionModel App(string name, int weight) =>
		new CrossPromotionModel(Json("{\"name\":\"" + name + "\",\"weight\":" + weight + ",\"icon_url\":\"i\"," + Links +
			",\"cross_promotion_medias\":{\"popup\":{\"creatives\":[],\"config\":{}}}}"), CROSSPROMOTION_FORMAT.POPUP);

	[Fact]
	public void Random_popup_promotion_comes_from_the_server_with_its_media()
	{
		// The test server offers three popup apps. The pick is also stored in the static
		// promotions dictionary under the format's key, "popup".
		CrossPromotionModel promo = Await(GetRandomCrossPromo(CROSSPROMOTION_FORMAT.POPUP));
		Assert.Contains(promo.Name, new[] { "Noodle Jump", "Toast Tower", "Pickle Pop" });
		Assert.Same(promo, promotions["popup"]);
		Assert.Equal(1500, promo.FormatConfig.Height);
		Assert.Single(promo.Creatives);
		Assert.NotNull(Await(promo.GetAppIcon()));
	}

	[Fact]
	public void Interstitial_scene_shows_a_promoted_app_with_time_frozen_until_it_is_closed()
	{
		// The "CrossPromoInterstitial" scene, registered as the host registers the game's: its root and its view.
		SceneCrossPromoInterstitial root = null;
		// withRoot switches what the registered scene builds. The second GetInterstitial then
		// loads a scene whose root is not a SceneCrossPromoInterstitial.
		bool withRoot = true;
		SceneManager.Register("CrossPromoInterstitial", () =>
		{
			if (!withRoot)
			{
				new GameObject("OtherScene").AddComponent<OtherSceneRoot>();
				return;
			}
			// The object is created with a RectTransform so that Graphic.rectTransform on its
			// Image resolves to a value; on a plain transform it would be null.
			var go = new GameObject("CrossPromoInterstitial", typeof(RectTransform));
			var view = go.AddComponent<CrossPromotionView>();
			// SceneBuilder.Set fills the view's fields by name, as a scene file would.
			SceneBuilder.Set(view, "adsFormat", CROSSPROMOTION_FORMAT.VIDEO_INTERSTITIAL_320_570);
			SceneBuilder.Set(view, "Image", go.AddComponent<Image>());
			SceneBuilder.Set(view, "Button", go.AddComponent<Button>());
			root = go.AddComponent<SceneCrossPromoInterstitial>();
			root.InterstitialView = view;
		});
		// The video interstitial is only shown once its promotion is ready, which can take up to 5
		// s of engine time.
		Assert.True(EngineHost.RunUntil(() => CrossPromotionManager.Instance.IsCrossPromoReady(CROSSPROMOTION_FORMAT.VIDEO_INTERSTITIAL_320_570), 5f));

		IPromise<bool> shown = GetInterstitial("test");
		// The print event is logged while the interstitial is up, and time stays frozen at scale 0
		// until CloseAd.
		Assert.True(EngineHost.RunUntil(() => Logs.Exists(l => l.StartsWith("[Analytics] print CP video_interstitial_320_570 {location=test,")), 5f));
		Assert.Equal(0f, Time.timeScale);
		root.CloseAd();
		Assert.True(Await(shown));
		Assert.Equal(1f, Time.timeScale);

		EngineHost.Frame();  // the closed interstitial is gone
		withRoot = false;  // a scene whose root is not the interstitial's: time runs again
		Assert.False(Await(GetInterstitial("test")));
		Assert.Equal(1f, Time.timeScale);
	}

	class OtherSceneRoot : AlreNor.Tools.Unity.ASceneController { }

	[Fact]
	public void Promotions_are_parsed_per_format_cached_and_checked()
	{
		// Popups come back in weight order, 5, 3, 2. The organisation slug is read from the nested
		// JSON.
		List<CrossPromotionModel> popups = Await(GetCrossPromos(CROSSPROMOTION_FORMAT.POPUP));
		Assert.Equal(new[] { 5, 3, 2 }, popups.Select(p => p.Weight));
		Assert.All(popups, p => Assert.Equal("popup", p.AdsFormat));
		Assert.Equal("alrenor", popups[0].Organization.Slug);
		string server = RequestHandler.BaseUrl;
		RequestHandler.BaseUrl = "http://127.0.0.1:9";  // nothing answers: the cached list does
		Assert.Equal(3, Await(GetCrossPromos(CROSSPROMOTION_FORMAT.POPUP)).Count);
		// A call with true as the third argument and a call for "ios" are not served from the
		// cache, so both reject while nothing listens at the base URL.
		Fails(GetCrossPromos(CROSSPROMOTION_FORMAT.POPUP, null, true));
		Fails(GetCrossPromos(CROSSPROMOTION_FORMAT.POPUP, "ios"));
		// The base URL is a static, so it is put back before the calls that need the real server
		// again.
		RequestHandler.BaseUrl = server;

		CrossPromotionModel video = Await(GetCrossPromos(CROSSPROMOTION_FORMAT.VIDEO_INTERSTITIAL_320_570))[0];
		Assert.True(video.FormatConfig.IsVideo && video.FormatConfig.DoesLoop);
		// Creative keys join the app slug, the format name and an index with hyphens.
		Assert.Equal("noodle-jump-video_interstitial_320_570-1", video.Creatives.Keys.Single());
		// A format with no promotions on the server gives an empty list rather than a failure.
		Assert.Empty(Await(GetCrossPromos(CROSSPROMOTION_FORMAT.BANNER_728_90)));

		var model = new CrossPromotionModel(CROSSPROMOTION_FORMAT.POPUP);
		// InitWithCheck needs an icon_url and a cross_promotion_config whose links include a known
		// platform. A missing icon, a missing links object, or only a "tv" link are each refused.
		Assert.True(model.InitWithCheck(Json("{\"icon_url\":\"i\"," + Links + "}")));
		Assert.False(model.InitWithCheck(Json("{" + Links + "}")));
		Assert.False(model.InitWithCheck(Json("{\"icon_url\":\"i\",\"cross_promotion_config\":{}}")));
		Assert.False(model.InitWithCheck(Json("{\"icon_url\":\"i\",\"cross_promotion_config\":{\"links\":{\"tv\":\"x\"}}}")));
	}

	[Fact]
	public void Weighted_pick_follows_the_weights()
	{
		List<CrossPromotionModel> popups = Await(GetCrossPromos(CROSSPROMOTION_FORMAT.POPUP));
		// Out of 2000 picks with weights 5, 3 and 2 (sum 10), the weight-5 app is expected about
		// 1000 times (880 to 1120). The weight-2 app is expected about 400 times (300 to 500).
		var picks = Enumerable.Range(0, 2000).Select(_ => GetRandomCrossPromo(popups).Name).ToList();
		Assert.InRange(picks.Count(n => n == "Noodle Jump"), 880, 1120);
		Assert.InRange(picks.Count(n => n == "Pickle Pop"), 300, 500);

		// A zero weight is never picked while a positive one exists. When every weight is zero,
		// the last model, "c", is returned and cached under "popup". An empty list yields a model
		// whose Name is null.
		var weighted = new List<CrossPromotionModel> { App("a", 0), App("b", 4), App("c", 0) };
		Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal("b", GetRandomCrossPromo(weighted).Name));
		Assert.Equal("c", GetRandomCrossPromo(new List<CrossPromotionModel> { App("a", 0), App("c", 0) }).Name);
		Assert.Equal("c", promotions["popup"].Name);
		Assert.Null(GetRandomCrossPromo(new List<CrossPromotionModel>()).Name);
	}

	[Fact]
	public void Click_links_carry_the_tracking_query_and_creatives_their_media()
	{
		// The selected application is fetched first because its slug opens the site_id in the
		// click link.
		Await(ApplicationController.GetSelectedApplication());
		CrossPromotionModel promo = Await(GetCrossPromos(CROSSPROMOTION_FORMAT.POPUP))[0];
		string creative = promo.GetRandomCreativeId();
		string url = promo.ClickTrackingLinks.GetURL(promo.AdsFormat, creative);
		Assert.StartsWith("https://play.google.com/store/apps/details?id=com.alrenor.noodlejump&advertising_id=", url);
		// site_id joins the application, the format and the creative with "$", which is
		// URL-encoded as %24.
		Assert.Contains("&site_id=sausage-flip%24popup%24noodle-jump-popup-1&remote_click_id=", url);
		// Two calls with the same arguments give different URLs, so part of the query changes on
		// every call.
		Assert.NotEqual(url, promo.ClickTrackingLinks.GetURL(promo.AdsFormat, creative));
		var links = new CrossPlaterformLinks(Json("{\"ios\":\"https://i\",\"web\":\"https://w\",\"universal\":\"https://u\"}"));
		// With no android link the universal one is used. Without a format, site_id holds the
		// application slug alone.
		Assert.StartsWith("https://u?advertising_id=", links.GetURL());
		Assert.Contains("&site_id=sausage-flip&", links.GetURL("popup"));

		Assert.NotNull(Await(promo.Creatives[creative].GetSprite()));
		// A regional, path-style S3 URL is rewritten so that the bucket follows "s3." in the host.
		var s3 = new CrossPromotionCreative(Json("{\"creative_id\":\"c\",\"url\":\"https://s3-eu-west-1.amazonaws.com/api.gamestudio.example/c.png\"}"), "popup");
		Assert.Equal("https://s3.api.gamestudio.example/c.png", s3.Url);
	}
}
