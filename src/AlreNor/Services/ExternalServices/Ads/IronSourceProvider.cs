using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.UI.UltimateConsole;
using System;
using UnityEngine;
using RSG;
using AlreNor.Services.DevTools;
using AlreNor.Services.CustomUserData;

namespace AlreNor.Services.ExternalServices.Ads
{
    public class IronSourceProvider : IAdsProvider
    {
        bool initialized = false;
        Promise<bool> bannerLoadingPrm;
        bool showingBanner = false;
        bool bannerHidden = false;
        string GDPRConsentKey = "GDPRConsent";

        Promise<bool> interstitialPromise;
        Promise<bool> interstitialLoadingPromise;
        Promise<string> rewardedShowPromise;
        Promise<bool> rewardedLoadingPromise;
        string rewardedEnded;

        public IronSourceProvider() { }
       
        public bool IsInterstitialReady => IronSource.Agent.isInterstitialReady();
        public bool IsRewardedReady => IronSource.Agent.isRewardedVideoAvailable();
        public bool IsShowingBanner => showingBanner;

        public bool IsSDKInitialized()
        {
            return initialized;
        }

        public void Init(string appleId, string androidId)
        {
            string id = null;
#if UNITY_IOS
            id = appleId;
#else
            id = androidId;
#endif
            if (id == null)
            {
                throw new Exception("Missing ID for your platform");
            }

            // Init is meant to run once. A second call creates another events object and
            // subscribes every handler again, so each callback would run twice.
            IronSource.Agent.init(id, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
            // The IronSourceEvents component receives the native callbacks. It is kept across
            // scene loads so the handlers below keep firing.
            var dummy = new GameObject().AddComponent<IronSourceEvents>();
            dummy.gameObject.name = "IronSourceEvents";
            UnityEngine.Object.DontDestroyOnLoad(dummy);

            //Add Rewarded Video Events
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
            IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;

            //Interstitial
            IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
            IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
            IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
            IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
            IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
            IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
            IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

            //Banner
            IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
            IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
            IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
            IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
            IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
            IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;

            IronSource.Agent.shouldTrackNetworkState(true);

            AdsEvents.AdsInitialization(INIT_STATE.DONE);

            initialized = true;
        }

       
        public void DisplayBanner()
        {
            bannerHidden = false;
            IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
            bannerLoadingPrm = new Promise<bool>();
        }

        public void RefreshAds()
        {
            // Hide runs first so the current banner is destroyed before the next load creates a
            // new bannerLoadingPrm.
            HideBanner();
            DisplayBanner();
        }

        public void HideBanner()
        {
            // The background is switched off at once, even when the banner itself is only removed
            // later.
            BannerBackGroundController.Instance.SetActivity(false);
            bannerHidden = true;
            // While a banner load is still pending, hiding is deferred until that load settles,
            // whether it succeeds or fails. This way a banner that arrives after the hide request
            // is still hidden and destroyed, with its background, and a failed load is not retried.
            if (bannerLoadingPrm != null && bannerLoadingPrm.CurState == PromiseState.Pending)
            {
                bannerLoadingPrm.Then(res =>
                  {
                      IronSource.Agent.hideBanner();
                      IronSource.Agent.destroyBanner();
                      showingBanner = false;
                      BannerBackGroundController.Instance.SetActivity(false);
                  }).Catch((err) =>
                      {
                          IronSource.Agent.hideBanner();
                          IronSource.Agent.destroyBanner();
                      });
                return;
            }
            IronSource.Agent.hideBanner();
            IronSource.Agent.destroyBanner();
            showingBanner = false;
        }

        void BannerAdLoadedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Banner loaded");
            showingBanner = true;
            // The background is shown only once a banner has actually loaded.
            BannerBackGroundController.Instance.SetActivity(true);
            bannerLoadingPrm.Resolve(true);
        }

        void BannerAdLoadFailedEvent(IronSourceError error)
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Banner loaded failed " + error.ToString());
            bannerLoadingPrm.Reject(new Exception("Failed loading banner"));
            // Retries after a second, unless HideBanner or DisplayBanner was called meanwhile.
            // DisplayBanner replaces bannerLoadingPrm with a new pending promise, so a later
            // HideBanner waits on the new attempt.
            Sequence.Create()
            .AddRealTimeDelay(1f)
            .AddAction(() =>
            {
                if (!bannerHidden && bannerLoadingPrm.CurState == PromiseState.Rejected)
                    DisplayBanner();
            })
            .Run();
        }

        void BannerAdClickedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Banner Clicked");
        }

        void BannerAdScreenPresentedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Banner Fullscreen after click");
        }

        void BannerAdScreenDismissedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Banner Fullscreen after click closed");
        }

        void BannerAdLeftApplicationEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Banner Left App");
        }

        #region Interstitial

        public IPromise<bool> LoadInterstitial(bool fromExpo = false, int nbRepeat = 1)
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Call Load : Expo : " + fromExpo + " Repeat : " + nbRepeat);
            // Repeated calls during a load share one promise, and only one load request goes to
            // the network.
            if (interstitialLoadingPromise != null && interstitialLoadingPromise.CurState == PromiseState.Pending)
                return interstitialLoadingPromise;

            // When an ad is already loaded, no request or analytics event is sent.
            if (IsInterstitialReady)
                return Promise<bool>.Resolved(true);

            interstitialLoadingPromise = new Promise<bool>();
            // fromExpo marks a retry. It is reported with its repeat count instead of as a fresh
            // request.
            if (!fromExpo)
                AdsEvents.InterstitialRequestAds();
            else
                AdsEvents.InterstitialLoadingRetry(nbRepeat);

            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Start Loading : Expo : " + fromExpo + " Repeat : " + nbRepeat);

            IronSource.Agent.loadInterstitial();

            return interstitialLoadingPromise;
        }

        public IPromise<bool> DisplayInterstitial()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Call Display");
            // A second display call while one is showing returns the same promise and does not
            // show again.
            if (interstitialPromise != null && interstitialPromise.CurState == PromiseState.Pending)
                return interstitialPromise;

            interstitialPromise = new Promise<bool>();
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Start Display");
            IronSource.Agent.showInterstitial();
            return interstitialPromise;
        }

        void InterstitialAdLoadFailedEvent(IronSourceError error)
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Inter Loaded failed " + error);
            AdsEvents.InterstitialFailed(error.ToString());
            if (interstitialLoadingPromise != null && interstitialLoadingPromise.CurState == PromiseState.Pending)
                interstitialLoadingPromise.Resolve(false);
        }

        void InterstitialAdReadyEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Inter Ready");
            if (interstitialLoadingPromise != null && interstitialLoadingPromise.CurState == PromiseState.Pending)
                interstitialLoadingPromise.Resolve(true);
        }

        void InterstitialAdShowSucceededEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Inter Shown");
        }

        void InterstitialAdShowFailedEvent(IronSourceError error)
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Inter Failed " + error);
            AdsEvents.InterstitialFailed(error.ToString());
            if (interstitialPromise != null && interstitialPromise.CurState == PromiseState.Pending)
                interstitialPromise.Resolve(false);
            // A new load starts after a failed show as well as after a close, so the next
            // interstitial is requested either way.
            LoadInterstitial();
        }

        void InterstitialAdClickedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Inter Clicked");
        }

        void InterstitialAdClosedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Inter Closed");
            if (interstitialPromise != null && interstitialPromise.CurState == PromiseState.Pending)
                interstitialPromise.Resolve(true);
            LoadInterstitial();
        }

        void InterstitialAdOpenedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IS : Inter Opened");
        }
        #endregion

        #region Rewarded
        public IPromise<bool> LoadRewarded(bool fromExpo = false, int nbRepeat = 1)
        {
            if (rewardedLoadingPromise != null && rewardedLoadingPromise.CurState == PromiseState.Pending)
                return rewardedLoadingPromise;
            // An available video resolves at once. Otherwise the promise waits for the next
            // availability change.
            if (IsRewardedReady)
                return Promise<bool>.Resolved(true);

           
            rewardedLoadingPromise = new Promise<bool>();
            return rewardedLoadingPromise;
        }

        public IPromise<string> DisplayRewarded()
        {
            if (rewardedShowPromise != null && rewardedShowPromise.CurState == PromiseState.Pending)
                return rewardedShowPromise;

            rewardedShowPromise = new Promise<string>();
            // Cleared on every new show, so a reward from an earlier video never counts for this
            // one.
            rewardedEnded = null;
            IronSource.Agent.showRewardedVideo();
            return rewardedShowPromise;
        }

        void RewardedVideoAvailabilityChangedEvent(bool available)
        {
            ShellLog.Log(ShellLog.LogSource.Ads,"IS : REWARDED Ready : "+ available);
            if (rewardedLoadingPromise != null && rewardedLoadingPromise.CurState == PromiseState.Pending)
                rewardedLoadingPromise.Resolve(available);
            AlreNor.Services.DevTools.Event.EventDispatcher.Trigger("RewardedVideoAvailability", available);
        }

        /// <summary>
        /// Invoked when the user is about to return to the application after closing the RewardedVideo ad.
        /// </summary>
        void RewardedVideoAdClosedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IRONSOURCE : REWARDED AD CLOSED");
            // The promise resolves only after 0.3 s of real time, so a rewarded callback that
            // arrives shortly after the close still sets rewardedEnded. The caller receives
            // "token" if the reward fired, or null if it did not.
            Sequence.Create()
            .AddRealTimeDelay(0.3f)
            .AddAction(() =>
            {
                if (rewardedShowPromise != null && rewardedShowPromise.CurState == PromiseState.Pending)
                    rewardedShowPromise.Resolve(rewardedEnded);
            })
            .Run();

        }
        /// <summary>
        /// Invoked when the user should be rewarded.
        /// </summary>
        /// <param name="placement">The placement that was rewarded.</param>
        void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IRONSOURCE : REWARDED AD REWARDED");
            rewardedEnded = "token";
        }
        /// <summary>
        /// Invoked when the RewardedVideo ad view has failed to show.
        /// </summary>
        /// <param name="error">Description of error.</param>
        void RewardedVideoAdShowFailedEvent(IronSourceError error)
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IRONSOURCE : REWARDED AD SHOW FAILED");
            AdsEvents.RewardedFailed(error.ToString());
            // A failed show resolves with null, the same value as a closed video with no reward.
            // Callers cannot tell these two cases apart.
            rewardedShowPromise.Resolve(null);
        }
        /// <summary>
        /// Invoked when the ad starts to play.
        /// </summary>
        void RewardedVideoAdOpenedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IRONSOURCE : REWARDED AD OPENED");
        }
        /// <summary>
        /// Invoked when the video ad starts playing.
        /// </summary>
        void RewardedVideoAdStartedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IRONSOURCE : REWARDED AD STARTED");
        }
        /// <summary>
        /// Invoked when the video ad finishes playing.
        /// </summary>
        void RewardedVideoAdEndedEvent()
        {
            ShellLog.Log(ShellLog.LogSource.Ads, "IRONSOURCE : REWARDED AD ENDED");
        }
        #endregion

        #region GDPR
        public IPromise<bool> ShowGDPRPopUp(bool force)
        {
            return Promise<bool>.Resolved(true);
        }

        public void SetGDPRConsent(GDPREvents.CONSENT_TYPE type)
        {
            // Every consent type except DENIED is passed to the network as consent, and that
            // includes UNKNOWN.
            IronSource.Agent.setConsent(type != GDPREvents.CONSENT_TYPE.DENIED);
            DataSave.Set<int>(GDPRConsentKey, (int)type);
        }

        public GDPREvents.CONSENT_TYPE GetGDPRConsent()
        {
            // With nothing stored, the read falls back to 0, which is cast directly to the enum.
            return (GDPREvents.CONSENT_TYPE)DataSave.Get<int>(GDPRConsentKey, 0);
        }

        public bool CanShowPopUp()
        {
            var val = GetGDPRConsent();
            Debug.Log("HERE : " + val);
            // The pop-up is allowed only while the stored consent equals UNKNOWN. After
            // SetGDPRConsent stores any other type, this returns false.
            return val == GDPREvents.CONSENT_TYPE.UNKNOWN;
        }
        #endregion
    }
}
