using AlreNor.Tools.Unity;
using RSG;

namespace AlreNor.Services.MetaGame.CrossPromotion
{
    /// <summary>
    /// Root of the "CrossPromoInterstitial" scene. AdClosed resolves when the player closes the ad.
    /// </summary>
    public class SceneCrossPromoInterstitial : ASceneController
    {
        public CrossPromotionView InterstitialView;

        private readonly Promise adClosed = new Promise();
        public IPromise AdClosed { get { return adClosed; } }

        /// <summary>
        /// Called by the scene's close button: resolves AdClosed and removes the interstitial.
        /// </summary>
        public void CloseAd()
        {
            adClosed.Resolve();
            Destroy(gameObject);
        }
    }
}
