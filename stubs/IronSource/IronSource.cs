// Stand-in for the ironSource ad network's Unity plug-in (IronSource.Agent), with no network: loads
// succeed, an interstitial opens then closes, a rewarded video opens, starts, ends, rewards and closes,
// and rewarded videos load themselves (after init, after each video, and every few seconds while loads
// fail). Each callback reaches IronSourceEvents on a later frame, on the main thread (EngineHost.Post).
using System;
using UnityEngine;

public class IronSource
{
    /// <summary>Test setting: interstitial, rewarded and banner loads fail (LoadFailed events, rewarded unavailable).</summary>
    public static bool LoadsFail;

    const float LoadSeconds = 0.5f, AdSeconds = 1f, RetrySeconds = 5f;

    public static IronSource Agent { get; } = new IronSource();

    bool interstitialReady;
    bool? rewardedAvailable;

    static void Log(string text) => Debug.Log("[IronSource] " + text);
    static void Later(Action callback, float delaySeconds = 0f) => EngineHost.Post(callback, delaySeconds);
    static IronSourceError NoFill() => new IronSourceError(509, "No ads to show");

    public void init(string appKey, params string[] adUnits)
    {
        Log("init " + appKey + " " + string.Join(",", adUnits));
        LoadRewardedVideo();
    }

    void LoadRewardedVideo()
    {
        Later(() =>
        {
            SetRewardedAvailable(!LoadsFail);
            if (LoadsFail) Later(LoadRewardedVideo, RetrySeconds);
        }, LoadSeconds);
    }

    void SetRewardedAvailable(bool available)
    {
        if (rewardedAvailable == available) return;
        rewardedAvailable = available;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    public bool isRewardedVideoAvailable() => rewardedAvailable == true;

    public void showRewardedVideo()
    {
        Log("showRewardedVideo");
        if (rewardedAvailable != true)
        {
            Later(() => IronSourceEvents.onRewardedVideoAdShowFailedEvent?.Invoke(NoFill()));
            return;
        }
        Later(() => IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke());
        Later(() => IronSourceEvents.onRewardedVideoAdStartedEvent?.Invoke());
        Later(() => SetRewardedAvailable(false));
        Later(() => IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke(), AdSeconds);
        // The placement name, reward name and amount are fixed here; the plug-in reports the ones
        // configured for the app.
        Later(() => IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement("DefaultRewardedVideo", "Reward", 1)), AdSeconds);
        Later(() => IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke(), AdSeconds);
        Later(LoadRewardedVideo, AdSeconds);
    }

    public void loadInterstitial()
    {
        Log("loadInterstitial");
        Later(() =>
        {
            if (LoadsFail)
                IronSourceEvents.onInterstitialAdLoadFailedEvent?.Invoke(NoFill());
            else
            {
                interstitialReady = true;
                IronSourceEvents.onInterstitialAdReadyEvent?.Invoke();
            }
        }, LoadSeconds);
    }

    public bool isInterstitialReady() => interstitialReady;

    public void showInterstitial()
    {
        Log("showInterstitial");
        if (!interstitialReady)
        {
            Later(() => IronSourceEvents.onInterstitialAdShowFailedEvent?.Invoke(NoFill()));
            return;
        }
        interstitialReady = false;
        Later(() => IronSourceEvents.onInterstitialAdOpenedEvent?.Invoke());
        Later(() => IronSourceEvents.onInterstitialAdShowSucceededEvent?.Invoke());
        Later(() => IronSourceEvents.onInterstitialAdClosedEvent?.Invoke(), AdSeconds);
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Log("loadBanner " + size + " " + position);
        Later(() =>
        {
            if (LoadsFail)
                IronSourceEvents.onBannerAdLoadFailedEvent?.Invoke(NoFill());
            else
                IronSourceEvents.onBannerAdLoadedEvent?.Invoke();
        }, LoadSeconds);
    }

    /// <summary>
    /// These five calls only log in this stub; in the plug-in they hide or destroy the banner, pass
    /// consent to the ad networks, and act on network and pause state.
    /// </summary>
    public void hideBanner() => Log("hideBanner");
    public void destroyBanner() => Log("destroyBanner");
    public void setConsent(bool consent) => Log("setConsent " + consent);
    public void shouldTrackNetworkState(bool track) => Log("shouldTrackNetworkState " + track);
    public void onApplicationPause(bool paused) => Log("onApplicationPause " + paused);
}
