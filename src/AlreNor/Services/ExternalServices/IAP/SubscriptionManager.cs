/*
 * Builds per-product subscription status from Unity IAP receipts and detects subscriptions that
 * have ended since an earlier run. Init needs IAPManager's static store fields, and it reads
 * Google Play product JSON for introductory-price data. It fills subInfos keyed by store-specific
 * id. Two DataCache flags per product persist across sessions: one records that the player was
 * subscribed, the other that they were subscribed outside a free trial. When a product flagged as
 * subscribed is no longer subscribed, OnSubscriptionEnded fires and the flag is cleared.
 */
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.GamingCloud;
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace AlreNor.Services.ExternalServices.IAP
{
    public static class ResultExtension
    {
        /// <summary>
        /// Only Result.True counts; False and Unsupported both give false.
        /// </summary>
        public static bool ToBool(this Result r)
        {
            return r == Result.True;
        }
    }

    public class SubscriptionManager : Singleton<SubscriptionManager>
    {
        /// <summary>
        /// Null until Init runs. Keys are store-specific ids, not definition ids.
        /// </summary>
        public Dictionary<string, SubscriptionInfo> subInfos { get; private set; }
        /// <summary>
        /// Init invokes this without a null check, so it must be assigned before Init runs.
        /// </summary>
        public OnSubscriptionEndedEvent OnSubscriptionEnded;

        /// <summary>
        /// Each prefix is joined with a store-specific id to form a DataCache key.
        /// </summary>
        private readonly string IsSubscribedTo = "IsSubscribedTo";
        private string WentAfterFreeTrialKey = "WentAfterFreeTrialKey";

        private bool init = false;

        private IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;
        private Dictionary<string, string> dictOS;

        /// <summary>
        /// Does nothing once done unless force is set, and returns a rejected promise while
        /// IAPManager is not ready. The scan runs synchronously, so the promise comes back already
        /// resolved.
        /// </summary>
        public IPromise<bool> Init(bool force = false)
        {
            if (init && !force)
            {
                return Promise<bool>.Resolved(true);
            }

            if (!IAPManager.Instance.IsInitialized())
            {
                return Promise<bool>.Rejected(new Exception("[SubscriptionManager] IAPManager not initialized!"));
            }

            // Cleared during a forced rescan, so IsInitialized reads false until the loop
            // finishes.
            init = false;
            var prm = new Promise<bool>();

            m_GooglePlayStoreExtensions = IAPManager.m_StoreExtensionProvider.GetExtension<IGooglePlayStoreExtensions>();
            // Products missing from this dictionary, or a null dictionary, give
            // SubscriptionManager null intro JSON.
            dictOS = m_GooglePlayStoreExtensions.GetProductJSONDictionary();
            subInfos = new Dictionary<string, SubscriptionInfo>();

            // Get sub info for products
            foreach (var item in IAPManager.m_StoreController.products.all)
            {
                // This id keys both subInfos and the cache flags, so IsSubscribed and
                // WentAfterFreeTrial must be given it.
                var id = item.definition.storeSpecificId;

                if (item.receipt != null)
                {
                    if (item.definition.type == ProductType.Subscription)
                    {
                        string intro_json = (dictOS == null || !dictOS.ContainsKey(id)) ? null : dictOS[id];
                        var p = new UnityEngine.Purchasing.SubscriptionManager(item, intro_json);

                        // The product is a subscription product
                        subInfos[id] = p.getSubscriptionInfo();
                        Debug.Log(item.definition.id + ": getProductId:" + subInfos[id].getProductId());
                        Debug.Log(item.definition.id + ": getPurchaseDate:" + subInfos[id].getPurchaseDate());
                        Debug.Log(item.definition.id + ": getExpireDate:" + subInfos[id].getExpireDate());
                        Debug.Log(item.definition.id + ": isSubscribed:" + subInfos[id].isSubscribed());
                        Debug.Log(item.definition.id + ": isExpired:" + subInfos[id].isExpired());
                        Debug.Log(item.definition.id + ": isCancelled:" + subInfos[id].isCancelled());
                        Debug.Log(item.definition.id + ": isFreeTrial:" + subInfos[id].isFreeTrial());
                        Debug.Log(item.definition.id + ": isAutoRenewing:" + subInfos[id].isAutoRenewing());
                        Debug.Log(item.definition.id + ": getRemainingTime:" + subInfos[id].getRemainingTime());
                        Debug.Log(item.definition.id + ": isIntroductoryPricePeriod:" + subInfos[id].isIntroductoryPricePeriod());
                        Debug.Log(item.definition.id + ": getIntroductoryPrice:" + subInfos[id].getIntroductoryPrice());
                        Debug.Log(item.definition.id + ": getIntroductoryPricePeriod:" + subInfos[id].getIntroductoryPricePeriod());
                        Debug.Log(item.definition.id + ": getIntroductoryPricePeriodCycles:" + subInfos[id].getIntroductoryPricePeriodCycles());

                        // The flag is only ever set to true here, never cleared.
                        if (subInfos[id].isSubscribed().ToBool() && !subInfos[id].isFreeTrial().ToBool())
                        {
                            DataCache.CacheValue($"{WentAfterFreeTrialKey}{id}", true);
                        }

                        // Example: one run sees isSubscribed True and caches true. A later run
                        // with an expired receipt sees false, fires the event and caches false, so
                        // a third run fires nothing.
                        if (!IsSubscribed(id) && DataCache.GetValue($"{IsSubscribedTo}{id}", false).AsBool)
                        {
                            UnityEngine.Debug.LogWarning($"{id}: Subscription Ended !");
                            OnSubscriptionEnded.Invoke(id);
                            DataCache.CacheValue($"{IsSubscribedTo}{id}", false);
                        }
                        else if (IsSubscribed(id))
                        {
                            DataCache.CacheValue($"{IsSubscribedTo}{id}", true);
                        }
                    }
                    else
                    {
                        Debug.Log("the product " + item.definition.id + " is not a subscription product");
                    }
                }
                else
                {
                    // it's a subscription but has not valid receipt, maybe user has unsubscribed
                    if (item.definition.type == ProductType.Subscription && !IsSubscribed(id) && DataCache.GetValue($"{IsSubscribedTo}{id}", false).AsBool)
                    {
                        // No subInfos entry is made for a product without a receipt, so
                        // IsSubscribed is false and only the cached flag decides.
                        Debug.Log($"{id}: Subscription Ended !");
                        OnSubscriptionEnded.Invoke(id);
                        DataCache.CacheValue($"{IsSubscribedTo}{id}", false);
                    }

                    // Logged for every product that has no receipt, whether or not the ended check
                    // fired.
                    Debug.Log("the product " + item.definition.id + " should have a valid receipt");
                }
            }

            init = true;
            prm.Resolve(true);

            return prm;
        }

        public bool WentAfterFreeTrial(string id)
        {
            // Plain concatenation gives the same key as the interpolated string that Init writes.
            return DataCache.GetValue(WentAfterFreeTrialKey + id, false).AsBool;
        }

        public bool IsInitialized()
        {
            return init;
        }

        public bool IsSubscribed(string id)
        {
            // False before Init, for unknown ids, and for a False or Unsupported result.
            return subInfos != null && subInfos.ContainsKey(id) && subInfos[id].isSubscribed().ToBool();
        }

        /// <summary>
        /// Serializable so Unity can show the event and its listeners in the inspector.
        /// </summary>
        [Serializable]
        public class OnSubscriptionEndedEvent : UnityEvent<string> { }
    }
}
