namespace AlreNor.Services.MetaGame.CrossPromotion
{
    /// <summary>
    /// Promo formats; CrossPromotionController.crossPromotionAdsFormat gives each one its server name and size.
    /// </summary>
    public enum CROSSPROMOTION_FORMAT
    {
        POPUP,
        HUB_FEATURE,
        VIDEO_SQUARE_404_434,
        VIDEO_INTERSTITIAL_320_570,
        BANNER_728_90,
    }
}
