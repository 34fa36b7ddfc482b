/*
 * Wraps Unity IAP behind RSG promises. Init creates the singleton, registers each IAPProduct with
 * a ConfigurationBuilder and starts UnityPurchasing. The OnInitialized callback then stores the
 * controller and extension provider in static fields and resolves the init promise. BuyProductID
 * starts a purchase and keeps its promise in completePrm. ProcessPurchase later resolves that
 * promise and OnPurchaseFailed rejects it, and both broadcast a notification through
 * EventListenerCenter. A completed purchase also has its receipt decoded and reported as a
 * transaction to AnalyticsCenter.
 */
using System;
using System.Collections.Generic;

using RSG;
using Hacks;
using AlreNor.Tools.Unity;
using AlreNor.Services.UI.UltimateConsole;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Libs.JSON;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace AlreNor.Services.ExternalServices.IAP
    {

	/// <summary>
	/// Implements IStoreListener so that UnityPurchasing calls back into it. Only one purchase
	/// promise is tracked at a time.
	/// </summary>
	public class IAPManager : IStoreListener
    {
        /// <summary>
        /// Keys for EventListenerCenter; the value posted under each key is the Product concerned.
        /// </summary>
        public static string ProductPurchasedNotification = "ProductPurchasedNotification";
		public static string ProductPurchaseFailNotification = "ProductPurchaseFailNotification";
        /// <summary>
        /// Static, so IsInitialized and SubscriptionManager can reach the store through any
        /// instance or from the class.
        /// </summary>
        public static IStoreController m_StoreController;          // The Unity Purchasing system.
        public static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        
        /// <summary>
        /// The promise of the most recent BuyProductID call. Each call replaces it, and only the
        /// latest one is settled by the store callbacks.
        /// </summary>
        private Promise<PurchaseProcessingResult> completePrm;

        static IAPManager instance;
        /// <summary>
        /// The getter creates a bare manager without starting purchasing; only Init starts the
        /// store.
        /// </summary>
        public static IAPManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IAPManager();
                }
                return instance;
            }
        }

        Promise<ConfigurationBuilder> initPrm;
        ConfigurationBuilder builder;

        /// <summary>
        /// If an instance already exists, this resolves at once with that instance's builder. It
        /// does not wait for store initialization, and the product list is ignored.
        /// </summary>
        public static IPromise<ConfigurationBuilder> Init(List<IAPProduct> iapProducts)
        {
            if (instance != null)
            {
                return Promise<ConfigurationBuilder>.Resolved(instance.builder);
            }
            instance = new IAPManager();
            instance.initPrm = new Promise<ConfigurationBuilder>();

            instance.InitializePurchasing(iapProducts);

            return instance.initPrm;
        }

        void InitializePurchasing(List<IAPProduct> iapProducts)
        {
            if (IsInitialized())
            {
                return;
            }

            // Every product is added before Initialize. The outcome arrives later through
            // OnInitialized or OnInitializeFailed.
            builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var iap in iapProducts)
            {
                iap.AddToBuilder(builder);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            // True only after OnInitialized has stored both subsystems.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Failures reject the returned promise before it is returned. On a started purchase, the
        /// promise stays pending until ProcessPurchase or OnPurchaseFailed settles it.
        /// </summary>
        public Promise<PurchaseProcessingResult> BuyProductID(string productId)
        {
            completePrm = new Promise<PurchaseProcessingResult>();

            // If IAPManager has been initialized successfully
            if (IsInitialized())
            {
                // look up Product reference with product ID
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for a given device id and that product is purchaseable)
                if (product != null && product.availableToPurchase)
                {
                    ShellLog.Log(ShellLog.LogSource.IAP, "Purchasing product asychronously:", product.definition.id);
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    if (completePrm != null)
                    {
                        completePrm.Reject(new Exception("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase"));
                    }
                }
            }
            else if (completePrm != null)
            {
                completePrm.Reject(new Exception("BuyProductID FAIL. Not initialized."));
            }

            return completePrm;
        }


        /// <summary>
        /// Always returns an already rejected promise; no restore is attempted.
        /// </summary>
        public IPromise<bool> RestorePurchases()
        {
            // If which use Google Play Store or some other target store / platform that does not support Apple's App Store, we do not implement or use Restore Purchases functionality.
            return Promise<bool>.Rejected(new Exception("This plateform does not support the restore purchases."));
        }

        /// <summary>
        /// Searches all store products one by one, comparing definition ids, and returns the
        /// localized metadata as JSON. The decimal price is converted to double. Returns null if
        /// the store is not ready or the id is unknown.
        /// </summary>
        public JSONObject GetLocalizedInfos(string productId)
        {
            if (m_StoreController == null)
            {
                ShellLog.LogWarning(ShellLog.LogSource.IAP, "IAPManager is not initialized or failed to initialized.");
                return null;
            }

            foreach (var product in m_StoreController.products.all)
            {
                if (product.definition.id == productId)
                {
                    var prdObj = new JSONObject();
                    prdObj
                    .Accumulate("title", product.metadata.localizedTitle)
                    .Accumulate("description", product.metadata.localizedDescription)
                    .Accumulate("localizedPrice", (double)product.metadata.localizedPrice)
                    .Accumulate("localizedPriceString", product.metadata.localizedPriceString)
                    .Accumulate("isoCurrencyCode", product.metadata.isoCurrencyCode);

                    return prdObj;
                }
            }
            return null;
        }
        // This is called when Unity IAP has been sucessfully initialized
        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            ShellLog.Log(ShellLog.LogSource.IAP, "OnInitialized: PASS");
            // Overall IAP has been initialized at this point
            // Now we need to get the available Products from the store
            m_StoreController = controller;          // Obtain the main IAP Unity subsystem
            m_StoreExtensionProvider = extensions;  // Obtain store specific subsystem
            // At this point Product data is ready to access

            initPrm.Resolve(builder);
        }

        /// <summary>
        /// Rejects the Init promise with the reason. The static fields stay null, so IsInitialized
        /// stays false.
        /// </summary>
        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            if (initPrm != null)
            {
                initPrm.Reject(new System.Exception("OnInitializeFailed InitializationFailureReason:" + error));
            }

            ShellLog.Log(ShellLog.LogSource.IAP, "OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Steps run in this order: the analytics transaction, then the notification, then the buy
        /// promise. Returning Complete tells Unity IAP the purchase is finished, so it is not
        /// delivered again as pending.
        /// </summary>
        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            ShellLog.Log(ShellLog.LogSource.IAP, "Purchased:", e.purchasedProduct.definition.id);
            OnProcessPurchase(e);
            EventListenerCenter.Default.SetValueAndForceNotify(ProductPurchasedNotification, e.purchasedProduct);

            if (completePrm != null)
            {
                completePrm.Resolve(PurchaseProcessingResult.Complete);
            }

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Listeners are notified with the product before the pending buy promise is rejected with
        /// its store-specific id and the failure reason.
        /// </summary>
        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
			EventListenerCenter.Default.SetValueAndForceNotify (ProductPurchaseFailNotification, product);
            if (completePrm != null)
            {
                completePrm.Reject(
                    new System.Exception(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason)));
            }
        }

        /// <summary>
        /// Decodes the Unity IAP receipt wrapper. Its "Payload" is itself JSON holding "json" and
        /// "signature", as in Google Play receipts, and these go to CompletedAndroidPurchase with
        /// quantity 1 and the localized price. If either decode gives null, it returns without
        /// reporting anything.
        /// </summary>
        public static void OnProcessPurchase(PurchaseEventArgs purchaseEventArgs)
        {
            var localizedPriceString = purchaseEventArgs.purchasedProduct.metadata.localizedPriceString;
            var currencyCode = purchaseEventArgs.purchasedProduct.metadata.isoCurrencyCode;

            var receipt = (Dictionary<string, object>)MiniJson.JsonDecode(purchaseEventArgs.purchasedProduct.receipt);
            if (receipt == null)
                return;
            var payload = (string)receipt["Payload"];

            var ProductId = purchaseEventArgs.purchasedProduct.definition.id;
            var UnitPrice = (double)purchaseEventArgs.purchasedProduct.metadata.localizedPrice;

            var json_dict = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
            if (json_dict == null)
                return;
            // A missing "json" or "signature" key throws here instead of returning.
            var jsonStr = (string)json_dict["json"];
            var Signature = (string)json_dict["signature"];
            CompletedAndroidPurchase(ProductId, currencyCode, 1, UnitPrice, jsonStr, Signature);
        }

        /// <summary>
        /// Reports to the six flagged providers with no transaction id, using the purchase JSON as
        /// the receipt along with its signature.
        /// </summary>
        static void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice,
        string Receipt, string Signature)
        {
            AnalyticsCenter.SendTransaction(ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature,
                AnalyticsCenter.PROVIDERS.UNITY | AnalyticsCenter.PROVIDERS.FACEBOOK | AnalyticsCenter.PROVIDERS.WEB_GL |
                AnalyticsCenter.PROVIDERS.ANSWERS | AnalyticsCenter.PROVIDERS.GAME_ANALYTICS | AnalyticsCenter.PROVIDERS.FIREBASE);
        }

        /// <summary>
        /// Same provider set, but it takes a transaction id and a receipt and passes no signature.
        /// </summary>
        static void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice,
        string TransactionId, string Receipt)
        {
            AnalyticsCenter.SendTransaction(ProductId, CurrencyCode, Quantity, UnitPrice, TransactionId, Receipt, null,
                AnalyticsCenter.PROVIDERS.UNITY | AnalyticsCenter.PROVIDERS.FACEBOOK | AnalyticsCenter.PROVIDERS.WEB_GL |
                AnalyticsCenter.PROVIDERS.ANSWERS | AnalyticsCenter.PROVIDERS.GAME_ANALYTICS | AnalyticsCenter.PROVIDERS.FIREBASE);
        }
    }



    /// <summary>
    /// Describes one product to register with a ConfigurationBuilder.
    /// </summary>
    public class IAPProduct
    {
        private readonly string bundleId;
        private readonly ProductType type;

        /// <summary>
        /// Stay empty strings until SetSubscription is called.
        /// </summary>
        private string appleSubscription = string.Empty;
        private string androidSubscription = string.Empty;

        public IAPProduct(string bundleId, ProductType type)
        {
            this.bundleId = bundleId;
            this.type = type;
        }

        public void SetSubscription(string appleSubscription, string androidSubscription)
        {
            this.appleSubscription = appleSubscription;
            this.androidSubscription = androidSubscription;
        }

        public ConfigurationBuilder AddToBuilder(ConfigurationBuilder builder)
        {
            // Subscriptions are registered with per-store ids: the Apple id under AppleAppStore
            // and the Android id under GooglePlay. Other product types use bundleId on every
            // store.
            if (type == ProductType.Subscription)
            {
                builder.AddProduct(bundleId, type,
                new IDs() {
                        { appleSubscription, AppleAppStore.Name },
                        { androidSubscription, GooglePlay.Name },
                });
            }
            else
            {
                builder.AddProduct(bundleId, type);
            }

            // Returned so that calls can be chained.
            return builder;
        }
    }
}
