/*
 * Handles ads and the no-ads purchase. On wake it reads the saved no-ads flag and sets up the ad
 * service with a custom GDPR popup. Players without the item then get in-app purchasing and a
 * banner. Players who own it send the no_ads achievement again, which unlocks its skins. A
 * purchase, whether through TryBuyNoAds or the purchase notification, ends in OnNoAdsPurchased,
 * which sets and saves the flag and hides the ad and shop UI. The display methods check the flag,
 * so owners skip interstitials.
 */
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.ExternalServices.Ads;
using UnityEngine;
using RSG;
using AlreNor.Services.DevTools.Event;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.Security;
using AlreNor.Services.ExternalServices.IAP;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;

namespace SausageFlip
{
    public class AdsController : Singleton<AdsController>
    {
        private readonly string noAdsKey = "NO_ADS";
        private readonly string noAdsIAPBundle = "com.sausageflip.game.noads";
        /// <summary>
        /// The flag is static so that HasNoAds can answer without an instance. Awake loads it from
        /// saved data, and only OnNoAdsPurchased changes it afterwards, always to true.
        /// </summary>
        private static bool hasNoAds = false;

        /// <summary>
        /// The last rewarded-ad request is kept so that a new request can be refused while it is
        /// still pending.
        /// </summary>
        Promise<ActionToken> rewardedPromise;

        // GDPR
        public GDPRPopup gdprPopup;
        public Transform gdprParent;

        public override void Awake()
        {
            base.Awake();

            hasNoAds = DataSave.Get<bool>(noAdsKey, false);

            AdsCenter.SetCustomGDPR(gdprPopup, gdprParent);

            AdsCenter.Init(20, 30, 3, false, "APP_KEY_PLACEHOLDER_1", "APP_KEY_PLACEHOLDER_2");

            // Only players without the item set up purchasing and listen for purchases; the
            // listener is tied to this game object.
            if (!hasNoAds)
            {
                IAPManager.Init(new List<IAPProduct> { new IAPProduct(noAdsIAPBundle, ProductType.NonConsumable) });
                EventListenerCenter.Default.SubscribeUntilDestroy<Product>(
                    IAPManager.ProductPurchasedNotification,
                    gameObject,
                    (product) =>
                    {
                        if (product.definition.id == noAdsIAPBundle)
                        {
                            OnNoAdsPurchased();
                        }
                    },
                    null
                );

                AdsCenter.Instance.DisplayBanner();
            }
            else
            {
                // Owners send the no_ads achievement again, and each product it returns is
                // announced through UnlockSkin.
                AchievementManager.Instance.SendAchievement("no_ads", 1, true).Then((products) =>
                {
                    foreach (var p in products)
                    {
                        EventDispatcher.Trigger("UnlockSkin", p.Name);
                    }
                });
            }
        }

        public void Start()
        {
            // The no-ads button, the shop entry and the cross-promo parent are shown only to
            // players without the item; OnNoAdsPurchased hides them again.
            if (!hasNoAds)
            {
                UIController.instance.noAdsButton.SetActive(true);
                UIController.instance.noAdsShop.SetActive(true);
                UIController.instance.crossPromoPopUp.transform.parent.gameObject.SetActive(true);
            }
        }

        public IPromise<bool> DisplayEndGameInterstitial()
        {
            // Owners get a promise that is already resolved with false, so callers can chain on it
            // the same way as a real interstitial.
            if (hasNoAds)
            {
                return Promise<bool>.Resolved(false);
            }

            return AdsCenter.Instance.DisplayEndGameInterstitial();
        }

        public IPromise<ActionToken> DisplayRewarded(string location)
        {
            // While an earlier rewarded ad is still pending, a second call gets a promise resolved
            // with a null token instead of opening another ad.
            if (rewardedPromise != null && rewardedPromise.CurState == PromiseState.Pending)
            {
                return Promise<ActionToken>.Resolved(null);
            }
            rewardedPromise = AdsCenter.Instance.DisplayRewarded(location) as Promise<ActionToken>;
            return rewardedPromise;
        }

        public void TryBuyNoAds()
        {
            Debug.Log("Try buy no ads");

            IAPManager.Instance.BuyProductID(noAdsIAPBundle).Then((result) =>
            {
                Debug.Log(result.ToString());
                // This callback grants the item only on a Complete result; the purchase
                // notification subscribed in Awake is the other path into OnNoAdsPurchased.
                if (result == PurchaseProcessingResult.Complete)
                {
                    OnNoAdsPurchased();
                }
            });
        }

        public void RestorePurchases()
        {
            IAPManager.Instance.RestorePurchases();
        }

        /// <summary>
        /// Reached from the buy callback and from the purchase notification. It saves the flag so
        /// that Awake on later runs takes the owner path.
        /// </summary>
        public void OnNoAdsPurchased()
        {
            hasNoAds = true;

            AdsCenter.Instance.HideBanner();
            DataSave.Set(noAdsKey, true);

            UIController.instance.noAdsButton.SetActive(false);
            UIController.instance.noAdsShop.SetActive(false);
            UIController.instance.noAdsPopUp.Hide(true);
            UIController.instance.crossPromoPopUp.transform.parent.gameObject.SetActive(false);

            AchievementManager.Instance.SendAchievement("no_ads", 1, true).Then((products) =>
            {
                foreach (var p in products)
                {
                    EventDispatcher.Trigger("UnlockSkin", p.Name);
                }
            }).Catch((error)=> {
                Debug.Log(error);
            });

            // HideBannerRoutine hides the banner again one frame after the immediate HideBanner
            // call above.
            StartCoroutine(HideBannerRoutine());
        }

        IEnumerator HideBannerRoutine()
        {
            yield return null;
            AdsCenter.Instance.HideBanner();
        }

        public static bool HasNoAds()
        {
            return hasNoAds;
        }

        /// <summary>
        /// Passes pause and resume to the IronSource agent.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            IronSource.Agent.onApplicationPause(pauseStatus);
        }
    }
}
