// Stand-in for Unity IAP's SubscriptionManager/SubscriptionInfo: reads a Google Play subscription receipt (purchase
// time, auto-renewal, SKU period and free trial) and works out the current period's end from the present time.
using System;
using System.Text.Json.Nodes;

namespace UnityEngine.Purchasing
{
    public enum Result { True, False }

    public class SubscriptionManager
    {
        readonly Product product;

        /// <summary>intro_json holds App Store introductory prices; a Google Play receipt carries its own SKU details.</summary>
        public SubscriptionManager(Product product, string intro_json) => this.product = product;

        public SubscriptionInfo getSubscriptionInfo()
        {
            JsonNode payload = JsonNode.Parse((string)JsonNode.Parse(product.receipt)["Payload"]);
            JsonNode purchase = JsonNode.Parse((string)payload["json"]);
            JsonNode sku = JsonNode.Parse((string)payload["skuDetails"]);
            return new SubscriptionInfo((string)purchase["productId"], DateTimeOffset.FromUnixTimeMilliseconds((long)purchase["purchaseTime"]).UtcDateTime,
                (bool)purchase["autoRenewing"], (string)sku["subscriptionPeriod"], (string)sku["freeTrialPeriod"]);
        }
    }

    /// <summary>The store stand-in sets no introductory price, so those members report none.</summary>
    public class SubscriptionInfo
    {
        readonly string productId;
        readonly DateTime purchaseDate, expireDate;
        readonly bool autoRenewing, freeTrial;

        /// <summary>A trial runs first; then periods follow one another while renewing, so the expiry is the end of
        /// the current period (the last one once cancelled).</summary>
        internal SubscriptionInfo(string productId, DateTime purchaseDate, bool autoRenewing, string period, string trialPeriod)
        {
            this.productId = productId;
            this.purchaseDate = purchaseDate;
            this.autoRenewing = autoRenewing;
            DateTime now = DateTime.UtcNow;
            expireDate = string.IsNullOrEmpty(trialPeriod) ? purchaseDate : AddPeriod(purchaseDate, trialPeriod);
            freeTrial = now < expireDate;
            if (!freeTrial)
                do expireDate = AddPeriod(expireDate, period); while (autoRenewing && expireDate <= now);
        }

        /// <summary>Adds an ISO 8601 period of one unit: P3D, P1W, P1M, P1Y.</summary>
        static DateTime AddPeriod(DateTime date, string period)
        {
            int n = int.Parse(period.Substring(1, period.Length - 2));
            return period[period.Length - 1] switch { 'D' => date.AddDays(n), 'W' => date.AddDays(7 * n), 'M' => date.AddMonths(n), _ => date.AddYears(n) };
        }

        static Result Of(bool b) => b ? Result.True : Result.False;

        public string getProductId() => productId;
        public DateTime getPurchaseDate() => purchaseDate;
        public DateTime getExpireDate() => expireDate;
        public Result isSubscribed() => Of(expireDate > DateTime.UtcNow);
        public Result isExpired() => Of(expireDate <= DateTime.UtcNow);
        public Result isCancelled() => Of(!autoRenewing);
        public Result isFreeTrial() => Of(freeTrial);
        public Result isAutoRenewing() => Of(autoRenewing);
        public TimeSpan getRemainingTime() => expireDate - DateTime.UtcNow;
        public Result isIntroductoryPricePeriod() => Result.False;
        public string getIntroductoryPrice() => "not available";
        public TimeSpan getIntroductoryPricePeriod() => TimeSpan.Zero;
        public long getIntroductoryPricePeriodCycles() => 0;
    }
}
