namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// NONE is free; IAP is paid through the store, not a wallet.
    /// </summary>
    public enum CURRENCY
    {
        NONE,
        COINS,
        PREMIUM,
        SOFT,
        IAP
    }

    public static class CURRENCY_METHODS
    {
        /// <summary>
        /// The key the game server uses for the currency (a Transaction's balance key); other
        /// currencies give their lowercased name.
        /// </summary>
        public static string GetString(CURRENCY currency)
        {
            switch (currency)
            {
                case CURRENCY.COINS:
                    return "coins";
                case CURRENCY.PREMIUM:
                    return "premium_currency";
                case CURRENCY.SOFT:
                    return "soft_currency";
                default:
                    return currency.ToString().ToLower();
            }
        }
    }
}
