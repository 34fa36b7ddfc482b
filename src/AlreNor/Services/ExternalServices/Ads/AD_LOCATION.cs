namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// Where an ad is shown; the name is sent as the ad's location.
    /// </summary>
    public enum AD_LOCATION
    {
        END_GAMES
    }
}
