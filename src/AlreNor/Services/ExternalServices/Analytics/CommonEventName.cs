namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// Event keys that providers map onto their own calls (GameAnalytics turns StartGame and
    /// EndGame into progression events). A key may carry ":"-separated tokens that Unity and
    /// Facebook send as parameters ("name", then "key2"...).
    /// </summary>
    public static class CommonEventName
    {
        public const string StartGame = "start_game";
        public const string EndGame = "end_game";
        public const string OpenMenu = "open_menu";
        public const string UnlockSkin = "unlock_skin";
        public const string InAppTransactionSucceeded = "in_app_transaction_succeeded";
        public const string EarnedResources = "earned_resources";
        public const string SpentResources = "spent_resources";
    }
}
