// Stand-in for Unity IAP's API types (UnityEngine.Purchasing): products, their definitions and store metadata,
// the listener/controller/extension interfaces and the configuration builder. The store itself is StoreStandIn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        /// <summary>Store-specific id -> the product's SKU details JSON.</summary>
        Dictionary<string, string> GetProductJSONDictionary();
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>Store-specific ids of a product: id -> the stores it is used in.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) storeToId[store] = id;
        }

        internal string For(string store) => storeToId.TryGetValue(store, out string id) ? id : null;

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => storeToId.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, string title, string description, string currencyCode, decimal price)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here, whereas in Unity IAP it is false for a product the store did not
        /// return or cannot sell.
        /// </summary>
        public bool availableToPurchase => true;
        /// <summary>The store's receipt JSON once bought, else null.</summary>
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) => this.all = all;

        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        /// <summary>The stand-in store is Google Play: the GooglePlay id, when given, is the store-specific id.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, storeIDs?.For(GooglePlay.Name) ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Opens the stand-in store; listener.OnInitialized is called on a later frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener, builder.products);
            // OnInitializeFailed is never called here, unlike Unity IAP, which calls it when setup
            // fails.
            EngineHost.Post(() => listener.OnInitialized(store, store));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    /// <summary>Receipt validation is not stood in; this type keeps the namespace that IAPManager imports.</summary>
    public class IAPSecurityException : Exception { }
}
