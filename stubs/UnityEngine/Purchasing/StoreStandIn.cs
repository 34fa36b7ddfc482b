// Stand-in for the store behind Unity IAP (acting as Google Play): products get their price from the Prices table;
// every purchase is declined (PaymentDeclined) unless a test's own call sets PayPurchases, in which case the product
// gets a Google-Play-shaped receipt and the listener's ProcessPurchase is called. Answers come on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public sealed class StoreStandIn : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
    {
        /// <summary>Test API: false (purchases declined) unless a test sets it.</summary>
        public static bool PayPurchases;

        /// <summary>Product id -> price in US dollars; other products cost 0.99.</summary>
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal> { { "com.sausageflip.game.noads", 2.99m } };

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly IStoreListener listener;

        internal StoreStandIn(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d =>
            {
                decimal price = Prices.TryGetValue(d.id, out decimal p) ? p : 0.99m;
                return new Product(d, new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), d.id, d.id, "USD", price));
            }).ToArray());
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (!PayPurchases)
            {
                EngineHost.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                return;
            }
            EngineHost.Post(() =>
            {
                Pay(product);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public Dictionary<string, string> GetProductJSONDictionary()
        {
            var skus = new Dictionary<string, string>();
            foreach (Product p in products.all) skus[p.definition.storeSpecificId] = SkuDetails(p);
            return skus;
        }

        /// <summary>Google Play's receipt: {Store, TransactionID, Payload: {json: purchase, signature, skuDetails}}.
        /// The signature is a digest of the purchase, not a store signature.</summary>
        static void Pay(Product product)
        {
            string order = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
            string json = JsonSerializer.Serialize(new
            {
                orderId = order,
                packageName = Application.identifier,
                productId = product.definition.storeSpecificId,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                purchaseState = 0,
                purchaseToken = Guid.NewGuid().ToString("N"),
                autoRenewing = product.definition.type == ProductType.Subscription,
            }, Json);
            string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
            string payload = JsonSerializer.Serialize(new { json, signature, skuDetails = SkuDetails(product) }, Json);
            product.transactionID = order;
            product.receipt = JsonSerializer.Serialize(new { Store = GooglePlay.Name, TransactionID = order, Payload = payload }, Json);
        }

        /// <summary>Subscriptions renew monthly, without a free trial.</summary>
        static string SkuDetails(Product p) => JsonSerializer.Serialize(new
        {
            productId = p.definition.storeSpecificId,
            type = p.definition.type == ProductType.Subscription ? "subs" : "inapp",
            price = p.metadata.localizedPriceString,
            price_currency_code = p.metadata.isoCurrencyCode,
            subscriptionPeriod = p.definition.type == ProductType.Subscription ? "P1M" : "",
            freeTrialPeriod = "",
        }, Json);
    }
}
