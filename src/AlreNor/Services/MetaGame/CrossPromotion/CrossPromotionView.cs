using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.UI.UltimateConsole;
using UnityEngine;

namespace AlreNor.Services.MetaGame.CrossPromotion
{
    /// <summary>
    /// Shows the picked app's creative for the format, or its icon when the format has none, sized
    /// to the screen. Used by the cross-promo pop-up and the interstitial.
    /// </summary>
    public class CrossPromotionView : CrossPromotionBehaviour
    {
        private string location;

        /// <summary>
        /// The location reported with the print event.
        /// </summary>
        public void SetLocation(string location)
        {
            this.location = location;
        }

        protected override void DisplayAds(CrossPromotionModel promotion)
        {
            // The empty model from an empty app list has no links: nothing to show.
            if (promotion.ClickTrackingLinks == null)
            {
                FailedPromotion();
                IsLoading = false;
                return;
            }

            var sprite = promotion.Creatives != null && promotion.Creatives.Count > 0
                ? promotion.Creatives[promotion.GetRandomCreativeId()].GetSprite()
                : promotion.GetAppIcon();

            sprite.Then(loadedSprite =>
            {
                Image.sprite = loadedSprite;
                Image.enabled = true;
                Button.enabled = true;
                Button.onClick.AddListener(OnClickAds);
                // FormatConfig is null when the app has no media for this format.
                if (promotion.FormatConfig != null)
                {
                    ResizeElement((RectTransform)transform);
                }
                AdsEvents.PrintCrossPromotion(promotion, location);
                IsLoading = false;
            }).Catch(err =>
            {
                ShellLog.LogWarning(ShellLog.LogSource.CrossPromotion, err);
                FailedPromotion();
                IsLoading = false;
            });
        }
    }
}
