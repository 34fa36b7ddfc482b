using System.Collections.Generic;
using AlreNor.Services.UI.UltimateConsole;

namespace AlreNor.Services.MetaGame.CrossPromotion
{
    /// <summary>
    /// Keeps the promoted apps fetched per format, so callers can ask whether a format has one to show.
    /// </summary>
    public class CrossPromotionManager : Singleton<CrossPromotionManager>
    {
        /// <summary>
        /// A null list means the fetch for that format is still under way.
        /// </summary>
        private readonly Dictionary<CROSSPROMOTION_FORMAT, List<CrossPromotionModel>> apps = new Dictionary<CROSSPROMOTION_FORMAT, List<CrossPromotionModel>>();

        /// <summary>
        /// True once the format's apps are fetched and there is at least one. The first call for a
        /// format starts the fetch and answers false; a failed fetch is retried on the next call.
        /// </summary>
        public bool IsCrossPromoReady(CROSSPROMOTION_FORMAT format)
        {
            if (!apps.ContainsKey(format))
            {
                apps[format] = null;
                CrossPromotionController.GetCrossPromos(format).Then(promotedApps =>
                {
                    apps[format] = promotedApps;
                }).Catch(err =>
                {
                    apps.Remove(format);
                    ShellLog.LogWarning(ShellLog.LogSource.CrossPromotion, err);
                });
            }

            return apps.ContainsKey(format) && apps[format] != null && apps[format].Count > 0;
        }
    }
}
