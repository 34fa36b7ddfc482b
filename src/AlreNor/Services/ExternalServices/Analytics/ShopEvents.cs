namespace AlreNor.Services.ExternalServices.Analytics
{
    public static class ShopEvents
    {
        /// <summary>
        /// Sent as "unlock_skin:" + name, so Unity and Facebook get the skin as the "name" parameter.
        /// </summary>
        public static void UnlockSkin(string name)
        {
            AnalyticsCenter.SendEvent(CommonEventName.UnlockSkin + ":" + name, null, AnalyticsCenter.PROVIDERS.ALL);
        }
    }
}
