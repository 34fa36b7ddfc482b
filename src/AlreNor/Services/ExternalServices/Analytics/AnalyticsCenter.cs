using System;
using System.Collections.Generic;

namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// Sends each event to the providers named by its flags. A provider is created and initialised
    /// the first time its flag is used, by Init or by an event; flags with no provider here
    /// (WEB_GL, ANSWERS, FIREBASE) are ignored.
    /// </summary>
    public static class AnalyticsCenter
    {
        [Flags]
        public enum PROVIDERS
        {
            UNITY = 1,
            FACEBOOK = 2,
            WEB_GL = 4,
            ANSWERS = 8,
            GAME_ANALYTICS = 16,
            FIREBASE = 32,
            ALL = UNITY | FACEBOOK | WEB_GL | ANSWERS | GAME_ANALYTICS | FIREBASE
        }

        static readonly Dictionary<PROVIDERS, IAnalyticsProvider> providers = new Dictionary<PROVIDERS, IAnalyticsProvider>();

        public static void Init(PROVIDERS flags)
        {
            Init(flags, PROVIDERS.UNITY, () => new UnityAnalytics());
            Init(flags, PROVIDERS.FACEBOOK, () => new FacebookAnalytics());
            Init(flags, PROVIDERS.GAME_ANALYTICS, () => new GameAnalyticsProvider());
        }

        static void Init(PROVIDERS flags, PROVIDERS flag, Func<IAnalyticsProvider> create)
        {
            if ((flags & flag) == 0 || providers.ContainsKey(flag))
                return;

            IAnalyticsProvider provider = create();
            provider.Init();
            providers.Add(flag, provider);
        }

        /// <summary>
        /// The value is added to the parameters as "value", boxed as a float.
        /// </summary>
        public static void SendEvent(string key, float value, Dictionary<string, object> parameters, PROVIDERS flags)
        {
            var withValue = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            withValue["value"] = value;
            SendEvent(key, withValue, flags);
        }

        public static void SendEvent(string key, Dictionary<string, object> parameters, PROVIDERS flags)
        {
            Init(flags);
            foreach (KeyValuePair<PROVIDERS, IAnalyticsProvider> provider in providers)
            {
                if ((flags & provider.Key) == 0 || !provider.Value.IsReady)
                    continue;

                // Providers change the dictionary they get (Facebook removes "value"), so each
                // one gets a copy.
                provider.Value.SendEvent(key, parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters));
            }
        }

        /// <summary>
        /// Sends CommonEventName.InAppTransactionSucceeded valued at quantity * unitPrice. Android
        /// purchases come with a signature, iOS ones with a transaction id.
        /// </summary>
        public static void SendTransaction(string productId, string currencyCode, int quantity, double unitPrice,
            string transactionId, string receipt, string signature, PROVIDERS flags)
        {
            var parameters = new Dictionary<string, object>()
            {
                { "product_id", productId },
                { "currency", currencyCode },
                { "quantity", quantity },
                { "unit_price", unitPrice },
                { "receipt", receipt }
            };
            if (transactionId != null)
            {
                parameters.Add("transaction_id", transactionId);
            }
            if (signature != null)
            {
                parameters.Add("signature", signature);
            }
            SendEvent(CommonEventName.InAppTransactionSucceeded, (float)(quantity * unitPrice), parameters, flags);
        }
    }
}
