/*
 * Coordinates interstitial, rewarded and banner ads and GDPR consent on top of one ad provider,
 * behind a single static instance that Init creates. Construction initializes the provider and
 * asks for the GDPR popup. It then preloads an interstitial and a rewarded ad in parallel before
 * resolving the promise Init returned. Every public operation first goes through
 * WaitUntilIntialized, which polls the provider's SDK from a main-thread coroutine, so calls made
 * early are held until it is ready. Display calls either show a ready ad at once or race a fresh
 * load against a real-time timeout behind an optional loading screen. Each shown ad resets the
 * game counter and the interstitial clock that ShouldPlayInterstitial uses for pacing, and failed
 * loads are retried through one exponential back-off object per ad type.
 */
using System.Collections;
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.Security;
using AlreNor.Services.UI.UltimateConsole;
using AlreNor.Tools.Class;
using AlreNor.Tools.Extensions;
using AlreNor.Tools.Unity;
using RSG;
using UnityEngine;

namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// Holds the ad pacing state, the provider reference and the GDPR popup flow; the constructor
    /// is private, so the only way to get an instance is Init followed by Instance.
    /// </summary>
    public class AdsCenter
    {
        #region Notification Names

        /// <summary>
        /// Event keys for the rewarded video lifecycle, each equal to its field name; this class
        /// only declares them and never posts them itself.
        /// </summary>
        public static string Notif_Rewarded_Started = "Notif_Rewarded_Started";
        public static string Notif_Rewarded_Loaded = "Notif_Rewarded_Loaded";           // Notification called when a rewarded video is ready
        public static string Notif_Rewarded_LoadFailed = "Notif_Rewarded_LoadFailed";   // Notification called when a rewarded video failed to load
        public static string Notif_Rewarded_Clicked = "Notif_Rewarded_Clicked";
        public static string Notif_Rewarded_Error = "Notif_Rewarded_Error";
        public static string Notif_Rewarded_Reward = "Notif_Rewarded_Reward";
        public static string Notif_Rewarded_Closed = "Notif_Rewarded_Closed";         // Notification called when a rewarded video is dismissed
        public static string Notif_Rewarded_LeavingApp = "Notif_Rewarded_LeavingApp";

        /// <summary>
        /// Event keys for the interstitial lifecycle, declared the same way as the rewarded ones.
        /// </summary>
        public static string Notif_Interstitial_Started = "Notif_Interstitial_Started";
        public static string Notif_Interstitial_LoadFailed = "Notif_Interstitial_LoadFailed";  // Notification called when a interstitial loading failed
        public static string Notif_Interstitial_Loaded = "Notif_Interstitial_Loaded";          // Notification called when a interstitial loading succeeded (ready to show)
        public static string Notif_Interstitial_Clicked = "Notif_Interstitial_Clicked";
        public static string Notif_Interstitial_Closed = "Notif_Interstitial_Closed";          // Notification called when a interstitial is dismissed

        #endregion

        /// <summary>
        /// Seconds of real time that DisplayInterstitial and DisplayRewarded wait for a fresh load
        /// before giving up with a TimeoutException; it is static, so a change applies to every
        /// later display call.
        /// </summary>
        public static int TimeOutSecond = 10;

        // Contructor and Instance
        private AdsCenter(float minDelayBetweenInterstitial, float maxDelayBetweenInterstitial,
                          int nbGamesBetweenInterstitial, bool enableFirstAds = false,
                          string appleId = null, string androidId = null)
        {
            _minDelayBetweenInterstitial = minDelayBetweenInterstitial;
            _maxDelayBetweenInterstitial = maxDelayBetweenInterstitial;
            // Starting the clock at minus the max delay makes the max-delay condition true right
            // away: with max 30 and unscaledTime 5, 5 - (-30) = 35 > 30. Starting at 0 means more
            // than 30 seconds must pass first, unless the game-count condition fires.
            _lastTimeInterstitial = enableFirstAds ? -maxDelayBetweenInterstitial : 0f;
            _nbGamesBetweenInterstitial = nbGamesBetweenInterstitial;
            // The count is read back from DataCache, so games played since the last ad carry over
            // between app sessions.
            _nbGamesCount = DataCache.GetValue(NbGamesCountKey, 0);
            // NbInterstitialShown is static and restarts at zero each time an instance is built.
            NbInterstitialShown = 0;
            
            _provider = new IronSourceProvider();
            if (_provider != null)
            {
                // Startup chain: the GDPR popup for location "start" comes first. Any rejection
                // from it, including the "No PopUp needed." case, is logged and turned into false
                // so the preloads still run. Both loads then run together, and _initPromise
                // resolves once both finish.
                _provider.Init(appleId, androidId);
                ShowGDPRPopUp(false, "start").Catch(err =>
                                      {
                                          ShellLog.LogWarning(ShellLog.LogSource.Ads, err);
                                          return Promise<bool>.Resolved(false);
                                      }).Then(result => {
                                                  return Promise<bool>.All(
                                                          LoadInterstitial(),
                                                          LoadRewarded());
                                              }).Then(_ => { _initPromise.Resolve(); });
            }
            else
            {
                // This branch rejects the init promise, which Init has already created before
                // calling the constructor.
                ShellLog.LogWarning(ShellLog.LogSource.Ads,
                        "DON'T FORGET TO DEFINE A GAME OBJECT WITH THE MoPubProvider COMPONENT");
                _initPromise.Reject(new System.SystemException("DON'T FORGET TO DEFINE A GAME OBJECT WITH THE MoPubProvider COMPONENT"));
            }
        }

        /// <summary>
        /// True as soon as Init has run, even while the SDK is still starting; the promise returned
        /// by Init tells when the preloading has finished.
        /// </summary>
        public static bool IsInitialized { get { return Instance != null; } }

        public static AdsCenter Instance { get; private set; }

        public static IPromise Init(float minDelayBetweenInterstitial = 0f, float maxDelayBetweenInterstitial = 30f,
                                    int nbGamesBetweenInterstitial = 3, bool enableFirstAds = false, string appleId=null, string androidId=null)
        {
            // A second call is refused with a rejected promise, and the existing instance keeps
            // its original pacing settings.
            if (Instance != null)
            {
                return Promise.Rejected(new System.Exception("Already Initialized"));
            }

            // The promise must exist before the constructor runs, because the constructor settles
            // it.
            _initPromise = new Promise();
            Instance = new AdsCenter(minDelayBetweenInterstitial, maxDelayBetweenInterstitial, nbGamesBetweenInterstitial, enableFirstAds, appleId, androidId);
            return _initPromise;
        }

        // POP UP

        static GDPRPopup GDPRPopup = null;
        /// <summary>
        /// Custom popup prefab and its parent canvas. ShowGDPRPopUp uses the custom popup only when
        /// both are set and falls back to the provider's default popup otherwise.
        /// </summary>
        static Transform GDPRCanvas = null;

        /// <summary>
        /// Both fields are read only when a popup is about to be shown, after the SDK is ready, so
        /// they must be set before that point to affect a request.
        /// </summary>
        public static void SetCustomGDPR(GDPRPopup popUp, Transform canvasPopUp)
        {
            GDPRPopup = popUp;
            GDPRCanvas = canvasPopUp;
        }

        // LOADER

        static GameObject _loadingScreen;
        /// <summary>
        /// Loading screen prefab and its parent canvas. When no prefab is set, the display calls
        /// skip the timed load and end at once.
        /// </summary>
        static Transform _loadingScreenParent;

        /// <summary>
        /// The single live loading screen instance, shared by interstitial and rewarded displays.
        /// </summary>
        static GameObject _activeLoadingScreen;

        public static void SetLoadingScreen(GameObject loadingScreen, Transform parentCanvas)
        {
            _loadingScreen = loadingScreen;
            _loadingScreenParent = parentCanvas;
        }

        /// <summary>
        /// Instantiates the prefab under its parent only when no instance is live. It returns null
        /// when a screen is already showing and also when no prefab was set.
        /// </summary>
        public GameObject ShowLoadingScreen()
        {
            if (_activeLoadingScreen != null)
            {
                return null;
            }

            if (_loadingScreen != null)
            {
                _activeLoadingScreen = GameObject.Instantiate(_loadingScreen, _loadingScreenParent);
                _activeLoadingScreen.SetActive(true);
            }

            return _activeLoadingScreen;
        }

        /// <summary>
        /// Does nothing when no loading screen is live.
        /// </summary>
        public void DestroyLoadingScreen()
        {
            if (_activeLoadingScreen != null)
            {
                GameObject.Destroy(_activeLoadingScreen);
            }
        }

        // ON AD SHOWN
        public void MarkVideoAdsShown(AD_TYPE type, AD_LOCATION location)
        {
            // Enum overload that forwards the name of the location.
            MarkVideoAdsShown(type, location.ToString());
        }

        /// <summary>
        /// Bookkeeping after any shown ad. Analytics are skipped for cross-promo, and the
        /// interstitial counter counts both interstitial types. The game counter and the
        /// interstitial clock are reset for every type, so a rewarded ad also delays the next
        /// interstitial.
        /// </summary>
        public void MarkVideoAdsShown(AD_TYPE type, string location = null, bool isCrossPromo = false)
        {
            if (!isCrossPromo)
                AdsEvents.AdsShown(type, location);

            if (type == AD_TYPE.Interstitial || type == AD_TYPE.CrossPromoInterstitial)
            {
                NbInterstitialShown++;
            }

            SetNbGamesCount(0);
            _lastTimeInterstitial = Time.unscaledTime;
        }

        // CHECKERS

        public bool IsInterstitialReady { get { return _provider != null && _provider.IsInterstitialReady; } }

        /// <summary>
        /// These pacing setters take effect on the next ShouldPlayInterstitial check and are not
        /// persisted.
        /// </summary>
        public void SetMinDelayBetweenInterstitial(float newDelay)
        {
            _minDelayBetweenInterstitial = newDelay;
        }

        public void SetMaxDelayBetweenInterstitial(float newDelay)
        {
            _maxDelayBetweenInterstitial = newDelay;
        }

        public void SetNbOfGamesBetweenInterstitial(int count)
        {
            _nbGamesBetweenInterstitial = count;
        }

        /// <summary>
        /// Pacing rule: never before the min delay since the last shown ad; after that, play when
        /// the max delay has passed or when the game being counted reaches the games threshold.
        /// With min 0, max 30 and threshold 3, 12 seconds after the last ad and a count of 2, the
        /// check 2 + 1 &gt;= 3 returns true.
        /// </summary>
        public bool ShouldPlayInterstitial()
        {
            if (_provider == null)
            {
                return false;
            }
            
            if (Time.unscaledTime -  _lastTimeInterstitial < _minDelayBetweenInterstitial)
            {
                return false;
            }

            // The + 1 counts the game that is ending, because DisplayEndGameInterstitial calls
            // this check before incrementing the count.
            var condition = (Time.unscaledTime - _lastTimeInterstitial > _maxDelayBetweenInterstitial) || _nbGamesCount + 1 >= _nbGamesBetweenInterstitial;
            // An ad that is due but not loaded is reported as a "no fill" failure. The method
            // still returns true and leaves DisplayInterstitial to handle the missing ad.
            if (condition && !_provider.IsInterstitialReady)
            {
                AdsEvents.InterstitialFailed("no fill");
            }

            return condition;
        }

        public IPromise<bool> DisplayEndGameInterstitial()
        {
            // The decision uses the count from before this game. The count is then stored
            // incremented whether or not an ad plays, and a shown ad resets it to zero through
            // MarkVideoAdsShown.
            var shouldPlayInter = ShouldPlayInterstitial();
            SetNbGamesCount(_nbGamesCount + 1);

            if (shouldPlayInter)
            {
                return DisplayInterstitial(AD_LOCATION.END_GAMES);
            }

            return Promise<bool>.Resolved(false);
        }

        // INTERSTITIAL
        // INTERSTITIAL
        // INTERSTITIAL

        public IPromise<bool> LoadInterstitial()
        {
            // A public call is a fresh request, so the back-off schedule is reset. Back-off
            // retries re-enter the private overload with exponentialBackOff true, which keeps the
            // schedule going.
            return LoadInterstitial(false);
        }

        /// <summary>
        /// Loads an interstitial through the provider after the SDK is ready and resolves true when
        /// it loaded. With no provider it throws synchronously instead of returning a rejected
        /// promise.
        /// </summary>
        IPromise<bool> LoadInterstitial(bool exponentialBackOff, int nbRepeat = 1)
        {
            if (_provider == null)
            {
                throw new ProviderNotSetupException();
            }

            if (_interLoadBackOff == null)
            {
                // Created lazily on the first load. Its retry callback passes the attempt number
                // on as nbRepeat, and the remaining arguments configure the ExponentialBackOff
                // schedule.
                _interLoadBackOff = new ExponentialBackOff(attempt => LoadInterstitial(true, attempt), 1f, 1.5f, 5);
            }
            else if (!exponentialBackOff)
            {
                _interLoadBackOff.Reset();
            }

            return WaitUntilIntialized().Then(() =>
                                              {
                                                  return _provider.LoadInterstitial(exponentialBackOff, nbRepeat).Then(
                                                          (loaded) =>
                                                          {
                                                              ShellLog.Log(ShellLog.LogSource.Ads,"AdsCenter : Load Result " + loaded + ": Expo : " + exponentialBackOff + " Repeat : " + nbRepeat);
                                                              if (_interLoadBackOff != null)
                                                              {
                                                                  // Each result is reported to the back-off object,
                                                                  // whose Succeded and Failed calls drive the retry
                                                                  // schedule set up above.
                                                                  if (loaded)
                                                                  {
                                                                      _interLoadBackOff.Succeded();
                                                                  }
                                                                  else
                                                                  {
                                                                      _interLoadBackOff.Failed();
                                                                  }
                                                              }

                                                              return loaded;
                                                          });
                                              });
        }

        public IPromise<bool> DisplayInterstitial(AD_LOCATION location)
        {
            return DisplayInterstitial(location.ToString());
        }

        /// <summary>
        /// Shows an interstitial and resolves with whether it was shown. A ready ad shows at once.
        /// Without a loading screen prefab it starts a load and rejects immediately with
        /// TimeoutException. Otherwise it loads behind the loading screen, and whichever finishes
        /// first, the load or the TimeOutSecond timer, settles the result.
        /// </summary>
        public IPromise<bool> DisplayInterstitial(string location = null)
        {
            // Created before the SDK wait, so it covers that wait too; the branches below remove
            // it again.
            ShowLoadingScreen();
            return WaitUntilIntialized().Then(() =>
                                              {
                                                  if (_provider.IsInterstitialReady)
                                                  {
                                                      DestroyLoadingScreen();
                                                      AdsEvents.InterstitialPrint(location);
                                                      return _provider.DisplayInterstitial();
                                                  }
                                                  else if (_loadingScreen == null)
                                                  {
                                                      LoadInterstitial();
                                                      return Promise<bool>.Rejected(new System.TimeoutException());
                                                  }
                                                  else
                                                  {

                                                      // Settled exactly once, by either the timeout action
                                                      // or the load callback. Both can fire, so every
                                                      // settle is guarded by a Pending check.
                                                      var result = new Promise<bool>();

                                                      // After TimeOutSecond seconds of real time, the ad
                                                      // is reported as "no fill" and the result is
                                                      // rejected, unless the load has already settled it.
                                                      Sequence timeoutSequence = Sequence.Create().AddRealTimeDelay(TimeOutSecond).AddAction(() =>
                                                      {
                                                          if (result.CurState == PromiseState.Pending)
                                                          {
                                                              AdsEvents.InterstitialFailed("no fill");
                                                              result.Reject(new System.TimeoutException());
                                                          }
                                                          DestroyLoadingScreen();
                                                      });



                                                      // When the load completes after the timeout, result
                                                      // is no longer pending, so the ad stays loaded but
                                                      // is not shown. When the load wins the race, the
                                                      // timer is stopped.
                                                      LoadInterstitial().Then(loaded =>
                                                      {
                                                          if (timeoutSequence.IsRunning)
                                                          {
                                                              timeoutSequence.StopNow();
                                                          }

                                                          DestroyLoadingScreen();

                                                          if (loaded && result.CurState == PromiseState.Pending)
                                                          {
                                                              AdsEvents.InterstitialPrint(location);
                                                              // Display starts only while the caller is still
                                                              // waiting, and its outcome becomes the result.
                                                              return _provider.DisplayInterstitial().Then(shown =>
                                                              {
                                                                  if (result.CurState == PromiseState.Pending)
                                                                  {
                                                                      result.Resolve(shown);
                                                                  }
                                                                  return shown;
                                                              });
                                                          }
                                                          else
                                                          {
                                                              // A failed load rejects with the same
                                                              // TimeoutException the timer uses.
                                                              if (result.CurState == PromiseState.Pending)
                                                              {
                                                                  result.Reject(new System.TimeoutException());
                                                              }
                                                              return Promise<bool>.Resolved(false);
                                                          }
                                                      });

                                                      // If the load settled synchronously, the timer still
                                                      // runs later, but it finds the result settled and
                                                      // only removes the loading screen.
                                                      timeoutSequence.Run();



                                                      return result;
                                                  }
                                              }).Then(shown =>
        {
            // Only a shown interstitial updates pacing. Rejections skip this step and reach the
            // caller.
            if (shown)
            {
                MarkVideoAdsShown(AD_TYPE.Interstitial, location);
            }

            return shown;
        });
        }

        // REWARDED
        // REWARDED
        // REWARDED

        public bool IsRewardedReady { get { return _provider != null && _provider.IsRewardedReady; } }

        /// <summary>
        /// Same load and back-off flow as LoadInterstitial, except that the back-off flag is public
        /// and the provider call is chained with ThenInMainThread.
        /// </summary>
        public IPromise<bool> LoadRewarded(bool exponentialBackOff = false, int nbRepeat = 1)
        {
            if (_provider == null)
            {
                throw new ProviderNotSetupException();
            }
            if (_rewardedLoadBackOff == null)
            {
                _rewardedLoadBackOff = new ExponentialBackOff(attempt => LoadRewarded(true, attempt), 1f, 1.5f, 5);
            }
            else if (!exponentialBackOff)
            {
                _rewardedLoadBackOff.Reset();
            }

            return WaitUntilIntialized().ThenInMainThread(() =>
                                                        {
                                                            return _provider.LoadRewarded(exponentialBackOff, nbRepeat).Then((loaded) => {
                                                                      if (_rewardedLoadBackOff != null)
                                                                      {
                                                                          if (loaded)
                                                                          {
                                                                              _rewardedLoadBackOff.Succeded();
                                                                          }
                                                                          else
                                                                          {
                                                                              _rewardedLoadBackOff.Failed();
                                                                          }
                                                                      }

                                                                      return loaded;
                                                                  });
                                                        });
        }

        public IPromise<ActionToken> DisplayRewarded(AD_LOCATION location)
        {
            return DisplayRewarded(location.ToString());
        }

        /// <summary>
        /// Resolves with an ActionToken when a rewarded ad grants a reward. It resolves null when
        /// no reward is given, the load fails, or no loading screen is set. It rejects with
        /// TimeoutException only when the timed load runs out.
        /// </summary>
        public IPromise<ActionToken> DisplayRewarded(string location = null)
        {
            ShowLoadingScreen();
            return WaitUntilIntialized().Then(() =>
                                              {
                                                  var result = new Promise<ActionToken>();
                                                  // Converts the provider's reward token, where null
                                                  // or empty means no reward. Otherwise a new
                                                  // ActionToken is created and sent to the
                                                  // rewarded-video endpoint through DataLoader without
                                                  // waiting for the reply, and the caller receives the
                                                  // local token.
                                                  System.Func<string, ActionToken> shownCallback = (token) =>
                                                  {
                                                      bool noReward = string.IsNullOrEmpty(token);
                                                      if (noReward)
                                                      {
                                                          if (result.CurState == PromiseState.Pending)
                                                          {
                                                              result.Resolve(null);
                                                          }

                                                          return null;
                                                      }

                                                      ActionToken actionToken = new ActionToken(ACTION_ID.DISPLAY_REWARDED.ToString());
                                                      DataLoader.GetOne<ActionToken>("/signed/ads/reward/video/create", "action_token", actionToken.ToJSON(), null, true, null, false, false, false, true, null, 3, TIME_UNIT.Hours);

                                                      if (result.CurState == PromiseState.Pending)
                                                      {
                                                          result.Resolve(actionToken);
                                                      }

                                                      return actionToken;
                                                  };

                                                  // This branch returns the provider promise directly;
                                                  // the callback still settles result, but result
                                                  // itself is not returned.
                                                  if (_provider.IsRewardedReady)
                                                  {
                                                      DestroyLoadingScreen();
                                                      AdsEvents.RewardedPrint(location);
                                                      return _provider.DisplayRewarded().Then(shownCallback);
                                                  }
                                                  else if (_loadingScreen == null)
                                                  {
                                                      // Without a loading screen it only starts a load for
                                                      // a later call and answers null, where
                                                      // DisplayInterstitial rejects.
                                                      LoadRewarded();
                                                      return Promise<ActionToken>.Resolved(null);
                                                  }

                                                  // The loading screen is removed here only when the
                                                  // timeout settles the result; otherwise the load
                                                  // callback removes it.
                                                  Sequence timeoutSequence = Sequence.Create().AddRealTimeDelay(TimeOutSecond).AddAction(() =>
                                                  {
                                                      if (result.CurState != PromiseState.Pending)
                                                      {
                                                          return;
                                                      }
                                                      AdsEvents.RewardedFailed("no fill");
                                                      result.Reject(new System.TimeoutException());
                                                      DestroyLoadingScreen();
                                                  });

                                                  // A load that finishes after the timeout leaves the
                                                  // ad loaded but not shown.
                                                  LoadRewarded().Then(loaded =>
                                                  {
                                                      if (timeoutSequence.IsRunning)
                                                      {
                                                          timeoutSequence.StopNow();
                                                      }

                                                      DestroyLoadingScreen();

                                                      if (loaded && result.CurState == PromiseState.Pending)
                                                      {
                                                          AdsEvents.RewardedPrint(location);
                                                          return _provider.DisplayRewarded().Then(shownCallback);
                                                      }
                                                      else
                                                      {
                                                          if (result.CurState == PromiseState.Pending)
                                                          {
                                                              result.Resolve(null);
                                                          }
                                                          return Promise<ActionToken>.Resolved(null);
                                                      }
                                                  });

                                                  timeoutSequence.Run();


                                                  return result;
                                              }).Then(shown =>
        {
            // Pacing is updated only for views that produced a reward token, since a null token
            // means no reward.
            if (shown != null)
            {
                MarkVideoAdsShown(AD_TYPE.Rewarded, location);
            }

            return shown;
        });
        }

        // BANNER
        // BANNER
        // BANNER

        public bool IsShowingBanner { get; private set; }

        /// <summary>
        /// Waits for the SDK and then flags and shows the banner, so IsShowingBanner stays false
        /// until that point.
        /// </summary>
        public IPromise DisplayBanner()
        {
            return WaitUntilIntialized().Then(() =>
                                              {
                                                  IsShowingBanner = true;
                                                  _provider.DisplayBanner();
                                              });
        }

        /// <summary>
        /// Hides the banner through the provider and also hides and destroys it directly on the
        /// IronSource agent. When no provider exists yet, the same steps are deferred until
        /// initialization.
        /// </summary>
        public void HideBanner()
        {
            if (_provider != null)
            {
                _provider.HideBanner();
                IsShowingBanner = false;

                IronSource.Agent.hideBanner();
                IronSource.Agent.destroyBanner();
            }
            else
            {
                WaitUntilIntialized().Then(() =>
                                           {
                                               _provider.HideBanner();
                                               IsShowingBanner = false;

                                               IronSource.Agent.hideBanner();
                                               IronSource.Agent.destroyBanner();
                                           });
            }
        }
        
        // GDPR

        Promise<bool> _gdprPromise;

        /// <summary>
        /// Location and popup kind of the latest request; SetGDPRConsent attaches them to the
        /// consent-change event.
        /// </summary>
        string lastGDPRLocation = null;
        bool lastGDPRIsCustom = false;

        /// <summary>
        /// Returns the running request while it is still pending, so overlapping calls share one
        /// popup. Otherwise, after SDK init, it shows a popup when the provider says one is needed
        /// or force is set, and resolves with the user's choice. When no popup is needed it
        /// rejects.
        /// </summary>
        public IPromise<bool> ShowGDPRPopUp(bool force = false, string location = "settings")
        {
            if (_gdprPromise != null && _gdprPromise.CurState == PromiseState.Pending)
            {
                return _gdprPromise;
            }

            lastGDPRLocation = location;

            _gdprPromise = WaitUntilIntialized().ThenInMainThread(() =>
            {
                if (_provider.CanShowPopUp() || force)
                {
                    // The custom prefab is chosen only when both the prefab and its canvas were
                    // given.
                    if (GDPRPopup == null || GDPRCanvas == null)
                    {
                        lastGDPRIsCustom = false;
                        GDPREvents.GDPRPopupShow(lastGDPRIsCustom, location);
                        return _provider.ShowGDPRPopUp(force); // Display Default PopUp
                    }
                    else
                    {
                        lastGDPRIsCustom = true;
                        GDPREvents.GDPRPopupShow(lastGDPRIsCustom, location);
                        // Awake on the new instance wires its buttons. GetCallBack then returns
                        // the promise those buttons settle: true on accept, false on reject, and a
                        // rejection on close.
                        GDPRPopup customGDPR = GameObject.Instantiate<GDPRPopup>(GDPRPopup, GDPRCanvas);
                        return customGDPR.GetCallBack(); // Display Custom PopUp
                    }
                }
                else
                {
                    return Promise<bool>.Rejected(new System.Exception("No PopUp needed."));
                }
            });

            return _gdprPromise;
        }

        /// <summary>
        /// Called by the popup buttons. After SDK init it forwards a consent only when it differs
        /// from the current one, and reports the change with the last popup's kind and location.
        /// </summary>
        internal void SetGDPRConsent(GDPREvents.CONSENT_TYPE type)
        {
            WaitUntilIntialized().Then(() =>
                                       {
                                           if (GetGDPRConsent() == type)
                                           {
                                               return;
                                           }

                                           _provider.SetGDPRConsent(type);
                                           GDPREvents.GDPRStatusChanged(type, lastGDPRIsCustom, lastGDPRLocation);
                                       });
        }

        /// <summary>
        /// Reads the provider directly without waiting for init, unlike the other GDPR calls.
        /// </summary>
        public GDPREvents.CONSENT_TYPE GetGDPRConsent()
        {
            return _provider.GetGDPRConsent();
        }

        // PROVIDER
        // PROVIDER
        // PROVIDER

        ExponentialBackOff _interLoadBackOff = null;
        /// <summary>
        /// One back-off per ad type, created on the first load and reused for later retries.
        /// </summary>
        ExponentialBackOff _rewardedLoadBackOff = null;

        IAdsProvider _provider;

        /// <summary>
        /// DataCache key under which the count of games since the last ad is persisted.
        /// </summary>
        const string NbGamesCountKey = "MJNbGamesSinceLastInterstitial";

        float _minDelayBetweenInterstitial;
        float _maxDelayBetweenInterstitial;
        int _nbGamesBetweenInterstitial;

        /// <summary>
        /// Games ended since the last shown ad of any type; MarkVideoAdsShown resets it to zero.
        /// </summary>
        int _nbGamesCount;

        /// <summary>
        /// Time.unscaledTime of the last shown ad, so a change of time scale does not stretch or
        /// shrink the pacing delays.
        /// </summary>
        float _lastTimeInterstitial;

        /// <summary>
        /// Counts interstitials shown since the instance was created, cross-promo ones included.
        /// </summary>
        public static int NbInterstitialShown;

        /// <summary>
        /// Every change to the count goes through here, so the cached copy always matches the
        /// field.
        /// </summary>
        void SetNbGamesCount(int nb)
        {
            _nbGamesCount = nb;
            DataCache.CacheValue(NbGamesCountKey, _nbGamesCount, -1, TIME_UNIT.Milliseconds);
        }

        #region INITIALIZE

        /// <summary>
        /// Set once the SDK reports ready; from then on WaitUntilIntialized resolves at once.
        /// </summary>
        bool _isProviderInitialized = false;
        bool _hasProviderfailed = false;

        /// <summary>
        /// Each call made before initialization starts its own polling coroutine on the main
        /// thread, and each one resolves when the SDK is ready.
        /// </summary>
        IPromise WaitUntilIntialized()
        {
            if (_isProviderInitialized)
            {
                return Promise.Resolved();
            }

            Promise result = new Promise();
            MainThreadExecutor.ExecuteCoroutine(WaitUntilInitializedCoroutine(result));

            return result;
        }

        IEnumerator WaitUntilInitializedCoroutine(Promise prm)
        {
            // A single WaitForSecondsRealtime is reused for every poll, spaced 0.1 seconds apart.
            WaitForSecondsRealtime waiting = new WaitForSecondsRealtime(0.1f);

            while (_provider != null && !_provider.IsSDKInitialized())
            {
                yield return waiting;
            }
            // One extra 0.1 second wait follows the ready report before the promise resolves.
            yield return waiting;

            // A null provider ends polling at once and rejects. The flag then stays false, so
            // later calls poll again.
            _isProviderInitialized = _provider != null;

            if (_isProviderInitialized)
            {
                prm.Resolve();
            }
            else
            {
                prm.Reject(new System.Exception("No Provider Defined."));
            }
        }

        /// <summary>
        /// Created by Init before the constructor runs and settled by the constructor's startup
        /// chain.
        /// </summary>
        private static Promise _initPromise;

        #endregion


    }

    /// <summary>
    /// Exception with a fixed message for an inactive platform.
    /// </summary>
    public class InactivePlatformException : System.Exception
    {
        public InactivePlatformException() : base("THE CURRENT PLATFORM IS NOT ACTIVE") { }
    }

    /// <summary>
    /// Thrown synchronously by LoadInterstitial and LoadRewarded when no provider exists.
    /// </summary>
    public class ProviderNotSetupException : System.Exception
    {
        public ProviderNotSetupException() : base("YOU DO NOT SETUP ANY PROVIDER, DON'T TRY TO USE SOMETHING THAT DOESN'T EXIST. IT'S BAD") { }
    }
}
