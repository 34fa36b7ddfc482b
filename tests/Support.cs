// Shared fixture: every test class derives from EngineTest, so each test starts on a fresh engine with an empty
// PlayerPrefs file, the SDK pointed at the one game server of the process, and the store opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using AlreNor.Services.DevTools.Request;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.ExternalServices.IAP;
using GameServer;
using RSG;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
	public const string NoAds = "com.sausageflip.game.noads", Sub = "com.sausageflip.game.vip", SubSku = "vip_monthly";

	internal static GameServerStub server;

	/// <summary>Every line logged (Debug, ShellLog, the stand-ins' logs) since the test began.</summary>
	public static readonly List<string> Logs = new List<string>();

	protected EngineTest()
	{
		EngineHost.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		EngineHost.Reset();
		if (server == null)
		{
			server = new GameServerStub();
			Application.logMessageReceived += (text, trace, type) => Logs.Add(text);
			// Once per process, as a Reset would drop their later-frame callbacks: analytics (Facebook finishes its
			// Init on the next frame) and the store, with the game's product and a subscription.
			AnalyticsCenter.Init(AnalyticsCenter.PROVIDERS.ALL);
			var sub = new IAPProduct(Sub, ProductType.Subscription);
			sub.SetSubscription(SubSku, SubSku);
			IAPManager.Init(new List<IAPProduct> { new IAPProduct(NoAds, ProductType.NonConsumable), sub });
			EngineHost.RunUntil(() => IAPManager.Instance.IsInitialized() && Facebook.Unity.FB.IsInitialized, 1f);
		}
		RequestHandler.BaseUrl = server.BaseUrl;
		Logs.Clear();
	}

	/// <summary>Leaves the ad network idle (Reset drops its pending callbacks), then removes the PlayerPrefs file.</summary>
	public virtual void Dispose()
	{
		IronSource.LoadsFail = false;
		if (AdsCenter.IsInitialized)
			EngineHost.RunUntil(() => AdsCenter.Instance.IsInterstitialReady && AdsCenter.Instance.IsRewardedReady, 6f);
		File.Delete(EngineHost.PlayerPrefsPath);
	}

	/// <summary>The ads centre, initialised once per process (as the game does), with both ads loaded.</summary>
	public static AdsCenter Ads()
	{
		if (!AdsCenter.IsInitialized)
			AdsCenter.Init(20, 30, 3, false, "APP_KEY_PLACEHOLDER_1", "APP_KEY_PLACEHOLDER_2");
		if (!AdsCenter.Instance.IsInterstitialReady)
			AdsCenter.Instance.LoadInterstitial();
		Assert.True(EngineHost.RunUntil(() => AdsCenter.Instance.IsInterstitialReady && AdsCenter.Instance.IsRewardedReady, 6f), "ads not loaded");
		return AdsCenter.Instance;
	}

	/// <summary>Runs frames until the promise settles; gives its value or throws its rejection.</summary>
	public static T Await<T>(IPromise<T> promise, float maxSeconds = 10f)
	{
		T value = default;
		Exception error = null;
		bool done = false;
		promise.Then(v => { value = v; done = true; }).Catch(e => { error = e; done = true; });
		Assert.True(EngineHost.RunUntil(() => done, maxSeconds), "promise still pending");
		if (error != null)
			ExceptionDispatchInfo.Throw(error);
		return value;
	}

	public static void Await(IPromise promise, float maxSeconds = 10f)
	{
		Await(promise.Then(() => Promise<bool>.Resolved(true)), maxSeconds);
	}

	/// <summary>The rejection of a promise that must fail.</summary>
	public static Exception Fails<T>(IPromise<T> promise, float maxSeconds = 10f)
	{
		return Assert.ThrowsAny<Exception>(() => Await(promise, maxSeconds));
	}
}
