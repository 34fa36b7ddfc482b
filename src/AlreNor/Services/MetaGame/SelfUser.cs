using System.Collections.Generic;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.MetaGame.Money;
using AlreNor.Services.MetaGame.Shop;

namespace AlreNor.Services.MetaGame
{
    /// <summary>
    /// The local player's wallets, one per currency the server keeps a balance for. Each change is
    /// cached at once under "WALLET_" + the currency's server key.
    /// </summary>
    public class SelfUser
    {
        static readonly CURRENCY[] WalletCurrencies = { CURRENCY.COINS, CURRENCY.PREMIUM, CURRENCY.SOFT };

        readonly Dictionary<CURRENCY, Wallet> wallets = new Dictionary<CURRENCY, Wallet>();

        public SelfUser()
        {
            foreach (CURRENCY currency in WalletCurrencies)
            {
                wallets.Add(currency, new Wallet(currency, DataCache.GetValue(GetCacheKey(currency), 0).AsInt));
            }
        }

        /// <summary>
        /// Throws when the balance would go below zero, and for a currency without a wallet.
        /// </summary>
        public void AddToWallet(CURRENCY currency, int amount)
        {
            Cache(currency, wallets[currency].AddAmount(amount));
        }

        public void SetWalletBalance(CURRENCY currency, int balance)
        {
            Cache(currency, wallets[currency].SetBalance(balance));
        }

        public WalletView GetWallet(CURRENCY currency)
        {
            return wallets[currency].GetView();
        }

        public Dictionary<CURRENCY, WalletView> GetWallets()
        {
            var views = new Dictionary<CURRENCY, WalletView>();
            foreach (KeyValuePair<CURRENCY, Wallet> wallet in wallets)
            {
                views.Add(wallet.Key, wallet.Value.GetView());
            }
            return views;
        }

        static void Cache(CURRENCY currency, int amount)
        {
            DataCache.CacheValue(GetCacheKey(currency), amount);
        }

        static string GetCacheKey(CURRENCY currency)
        {
            return "WALLET_" + CURRENCY_METHODS.GetString(currency);
        }
    }
}
