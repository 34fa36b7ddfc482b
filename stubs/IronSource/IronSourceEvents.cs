// Stand-in for the ironSource plug-in's callback side: IronSourceEvents (the component that receives
// the network's callbacks, with the static events games subscribe to) and the small types they carry.
using System;
using UnityEngine;

public class IronSourceEvents : MonoBehaviour
{
    /// <summary>
    /// These are plain static fields here, open to any assignment; the plug-in declares them as
    /// static events, which outside code can only subscribe to.
    /// </summary>
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdStartedEvent;
    public static Action onRewardedVideoAdEndedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    public static Action onInterstitialAdReadyEvent;
    public static Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static Action onInterstitialAdOpenedEvent;
    public static Action onInterstitialAdShowSucceededEvent;
    public static Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static Action onInterstitialAdClickedEvent;
    public static Action onInterstitialAdClosedEvent;

    public static Action onBannerAdLoadedEvent;
    public static Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static Action onBannerAdClickedEvent;
    public static Action onBannerAdScreenPresentedEvent;
    public static Action onBannerAdScreenDismissedEvent;
    public static Action onBannerAdLeftApplicationEvent;
}

/// <summary>
/// In this stub the code and description can only be read through ToString; the plug-in's class has
/// getters for them.
/// </summary>
public class IronSourceError
{
    readonly int code;
    readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public override string ToString() => code + " : " + description;
}

public class IronSourcePlacement
{
    readonly string placementName, rewardName;
    readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public override string ToString() => placementName + " : " + rewardAmount + " " + rewardName;
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");

    readonly string description;

    IronSourceBannerSize(string description) => this.description = description;

    public override string ToString() => description;
}

public enum IronSourceBannerPosition { TOP, BOTTOM }

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}
