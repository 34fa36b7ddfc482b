/*
 * Turns ad lifecycle moments (print, shown, request, fail, loaded, retry, cross-promotion print,
 * initialization) into analytics events sent through AnalyticsCenter.SendEvent to six OR-combined
 * providers. Public per-format wrappers call a per-action method, which passes an action word and
 * an AD_TYPE to the private AdsEvent; that method appends the lowercased type name to build the
 * key. The string-key AdsEvent then builds a fresh parameter dictionary holding the optional
 * location, the current AdsCenter.NbInterstitialShown value and the caller's parameters.
 * Cross-promotion prints follow the same path with a CROSSPROMOTION_FORMAT, while initialization
 * events skip it and send the caller's parameters directly.
 */
using System.Collections.Generic;
using UnityEngine;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Tools.Extensions;
using AlreNor.Services.MetaGame.CrossPromotion;


namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// Holds no state of its own; the only outside value read per event is
    /// AdsCenter.NbInterstitialShown, taken at send time.
    /// </summary>
    public static class AdsEvents
    {
        #region PRINT
        /// <summary>
        /// Banner wrappers never pass a location, so banner events never carry a "location"
        /// parameter.
        /// </summary>
        public static void BannerPrint(Dictionary<string, object> parameters = null)
        {
            AdsEvents.PrintAds(AD_TYPE.Banner, null, parameters);
        }
        public static void InterstitialPrint(string location = null, Dictionary<string, object> parameters = null)
        {
            AdsEvents.PrintAds(AD_TYPE.Interstitial, location, parameters);
        }
        public static void RewardedPrint(string location = null, Dictionary<string, object> parameters = null)
        {
            AdsEvents.PrintAds(AD_TYPE.Rewarded, location, parameters);
        }
        /// <summary>
        /// Every print event counts as one occurrence, so it is sent with value 1.
        /// </summary>
        public static void PrintAds(AD_TYPE type, string location = null, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsEvent("print", type, 1, location, parameters);
        }
        #endregion // PRINT

        #region SHOWN
        public static void BannerShown(Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsShown(AD_TYPE.Banner, null, parameters);
        }
        public static void InterstitialShown(string location = null, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsShown(AD_TYPE.Interstitial, location, parameters);
        }
        public static void RewardedShown(string location = null, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsShown(AD_TYPE.Rewarded, location, parameters);
        }
        public static void AdsShown(AD_TYPE type, string location = null, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsEvent("shown", type, 1, location, parameters);
        }
        #endregion // SHOWN

        #region REQUEST ADS
        public static void BannerRequestAds(Dictionary<string, object> parameters = null)
        {
            AdsEvents.RequestAds(AD_TYPE.Banner, parameters);
        }
        public static void InterstitialRequestAds(Dictionary<string, object> parameters = null)
        {
            AdsEvents.RequestAds(AD_TYPE.Interstitial, parameters);
        }
        public static void RewardedRequestAds(Dictionary<string, object> parameters = null)
        {
            AdsEvents.RequestAds(AD_TYPE.Rewarded, parameters);
        }
        /// <summary>
        /// Request events take no location; the base method still adds "inter index".
        /// </summary>
        public static void RequestAds(AD_TYPE type, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsEvent("request", type, 1, null, parameters);
        }
        #endregion // REQUEST ADS

        #region AD FAILED
        public static void BannerFailed(string errorMessage, Dictionary<string, object> parameters = null)
        {
            // When no dictionary is given, a new one is made; when one is given, the caller's own
            // dictionary receives the "error" entry.
            if (parameters == null)
                parameters = new Dictionary<string, object>();
            // Dictionary.Add throws ArgumentException if the key already exists, so a caller's
            // dictionary must not already contain "error".
            parameters.Add("error", errorMessage);
            AdsEvents.AdsFailed(AD_TYPE.Banner, parameters);
        }
        public static void InterstitialFailed(string errorMessage, Dictionary<string, object> parameters = null)
        {
            if (parameters == null)
                parameters = new Dictionary<string, object>();
            parameters.Add("error", errorMessage);
            AdsEvents.AdsFailed(AD_TYPE.Interstitial, parameters);
        }
        public static void RewardedFailed(string errorMessage, Dictionary<string, object> parameters = null)
        {
            if (parameters == null)
                parameters = new Dictionary<string, object>();
            parameters.Add("error", errorMessage);
            AdsEvents.AdsFailed(AD_TYPE.Rewarded, parameters);
        }
        public static void AdsFailed(AD_TYPE type, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsEvent("fail", type, 1, null, parameters);
        }

        #endregion // AD FAILED

        #region AD LOADED
        public static void BannerLoaded(Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsLoaded(AD_TYPE.Banner, parameters);
        }
        public static void InterstitialLoaded(Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsLoaded(AD_TYPE.Interstitial, parameters);
        }
        public static void RewardedLoaded(Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsLoaded(AD_TYPE.Rewarded, parameters);
        }
        public static void AdsLoaded(AD_TYPE type, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsEvent("loaded", type, 1, null, parameters);
        }
        #endregion // AD LOADED

        #region LOADING RETRY
        /// <summary>
        /// Banner retries carry no retry number; the event value is always 1.
        /// </summary>
        public static void BannerLoadingRetry(Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsLoadingRetry(AD_TYPE.Banner, 1, parameters);
        }
        public static void InterstitialLoadingRetry(int retryNumber, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsLoadingRetry(AD_TYPE.Interstitial, retryNumber, parameters);
        }
        public static void RewardedLoadingRetry(int retryNumber, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsLoadingRetry(AD_TYPE.Rewarded, retryNumber, parameters);
        }

        /// <summary>
        /// The int retry number widens to float and becomes the event value, e.g.
        /// InterstitialLoadingRetry(3) sends "Request retry interstitial" with value 3.
        /// </summary>
        public static void AdsLoadingRetry(AD_TYPE type, float value, Dictionary<string, object> parameters = null)
        {
            AdsEvents.AdsEvent("Request retry", type, value, null, parameters);
        }
         #endregion // LOADING RETRY

        #region CROSSPROMOTION
        /// <summary>
        /// crossPromoModel is dereferenced for Name and AdsFormatEnum, so it must not be null.
        /// </summary>
        public static void PrintCrossPromotion(CrossPromotionModel crossPromoModel, string location)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { "name", crossPromoModel.Name }
            };
            if(string.IsNullOrEmpty(location) == false)
            {
                // The same location is also passed on as the location argument, so the base method
                // adds its own "location" entry before this dictionary is merged in.
                parameters.Add("location", location);
            }
            // The key is "print CP " plus the lowercased format name.
            AdsCrossPromoEvent("print CP", crossPromoModel.AdsFormatEnum, location, parameters);
        }
        #endregion // CROSSPROMOTION

        #region INITIALIZATION
        /// <summary>
        /// The key uses state.ToString() without lowercasing, and no "location" or "inter index"
        /// entries are added, unlike the other events.
        /// </summary>
        public static void AdsInitialization(INIT_STATE state, Dictionary<string, object> parameters = null)
        {
            AnalyticsCenter.SendEvent("ads initialization " + state.ToString(), 1, parameters, AnalyticsCenter.PROVIDERS.UNITY | AnalyticsCenter.PROVIDERS.FACEBOOK | AnalyticsCenter.PROVIDERS.WEB_GL | AnalyticsCenter.PROVIDERS.ANSWERS | AnalyticsCenter.PROVIDERS.GAME_ANALYTICS | AnalyticsCenter.PROVIDERS.FIREBASE);
        }
        #endregion // INITIALIZATION

        #region BASE
        static void AdsEvent(string baseKey, AD_TYPE type, float value = 1, string location = null, Dictionary<string, object> parameters = null)
        {
            // For example, baseKey "shown" with AD_TYPE.Rewarded gives the key "shown rewarded".
            string key = baseKey + " " + type.ToString().ToLower();
            AdsEvents.AdsEvent(key, value, location,  parameters);
        }
        /// <summary>
        /// Mirrors the AD_TYPE overload but takes a cross-promotion format and always sends value
        /// 1.
        /// </summary>
        static void AdsCrossPromoEvent(string baseKey, CROSSPROMOTION_FORMAT format, string location = null, Dictionary<string, object> parameters = null)
        {
            string key = baseKey + " " +format .ToString().ToLower();
            AdsEvent(key, 1, location, parameters);
        }
        /// <summary>
        /// All typed events end here, so any parameter added for every ad event belongs in this
        /// method.
        /// </summary>
        static void AdsEvent(string key, float value = 1, string location = null, Dictionary<string, object> parameters = null)
        {
            // A new dictionary is built on each call, so the built-in keys are never written into
            // the caller's dictionary.
            Dictionary<string, object> customParameters = new Dictionary<string, object>();
            if(string.IsNullOrEmpty(location) == false)
            {
                customParameters.Add("location", location);
            }
            // This key is added on every call, whatever the ad type.
            customParameters.Add("inter index", AdsCenter.NbInterstitialShown);

            if (parameters != null)
            {
                // The caller's entries are merged in after the built-in keys through the Add
                // extension from AlreNor.Tools.Extensions.
                customParameters.Add<string, object>(parameters, false);
            }
            // The provider flags are OR-combined into one mask; this is the same set the
            // initialization event uses.
            AnalyticsCenter.SendEvent(key, value, customParameters, AnalyticsCenter.PROVIDERS.UNITY | AnalyticsCenter.PROVIDERS.FACEBOOK | AnalyticsCenter.PROVIDERS.WEB_GL | AnalyticsCenter.PROVIDERS.ANSWERS | AnalyticsCenter.PROVIDERS.GAME_ANALYTICS | AnalyticsCenter.PROVIDERS.FIREBASE);
        }
        #endregion // BASE
    }
}
