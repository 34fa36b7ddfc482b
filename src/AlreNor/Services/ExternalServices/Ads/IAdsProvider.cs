using AlreNor.Services.ExternalServices.Analytics;
using RSG;

namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// An ad network as AdsCenter drives it: banner, interstitial, rewarded video and GDPR consent.
    /// </summary>
    public interface IAdsProvider
    {
        bool IsInterstitialReady { get; }
        bool IsRewardedReady { get; }

        bool IsSDKInitialized();
        void Init(string appleId, string androidId);

        void DisplayBanner();
        void HideBanner();

        IPromise<bool> LoadInterstitial(bool fromExpo = false, int nbRepeat = 1);
        IPromise<bool> DisplayInterstitial();

        IPromise<bool> LoadRewarded(bool fromExpo = false, int nbRepeat = 1);
        /// <summary>
        /// Resolves with what the rewarded video ended with; null or empty means no reward.
        /// </summary>
        IPromise<string> DisplayRewarded();

        bool CanShowPopUp();
        IPromise<bool> ShowGDPRPopUp(bool force);
        void SetGDPRConsent(GDPREvents.CONSENT_TYPE type);
        GDPREvents.CONSENT_TYPE GetGDPRConsent();
    }
}
