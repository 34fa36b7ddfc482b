namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// The name goes lowercased into ad analytics keys, e.g. "print interstitial".
    /// </summary>
    public enum AD_TYPE
    {
        Banner,
        Interstitial,
        Rewarded,
        CrossPromoInterstitial
    }
}
