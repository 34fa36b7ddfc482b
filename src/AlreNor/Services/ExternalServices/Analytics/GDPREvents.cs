using System.Collections.Generic;

namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// GDPR pop-up and consent events, sent to every provider. The location is left out when empty.
    /// </summary>
    public static class GDPREvents
    {
        /// <summary>
        /// Stored as an int, so nothing stored reads as UNKNOWN.
        /// </summary>
        public enum CONSENT_TYPE
        {
            UNKNOWN = 0,
            ACCEPTED = 1,
            DENIED = 2
        }

        public static void GDPRPopupShow(bool isCustom, string location)
        {
            GDPREvent("gdpr popup show", isCustom, location);
        }

        /// <summary>
        /// The key ends with the consent, e.g. "gdpr status accepted".
        /// </summary>
        public static void GDPRStatusChanged(CONSENT_TYPE type, bool isCustom, string location)
        {
            GDPREvent("gdpr status " + type.ToString().ToLower(), isCustom, location);
        }

        static void GDPREvent(string key, bool isCustom, string location)
        {
            var parameters = new Dictionary<string, object>()
            {
                { "custom", isCustom }
            };
            if (string.IsNullOrEmpty(location) == false)
            {
                parameters.Add("location", location);
            }
            AnalyticsCenter.SendEvent(key, parameters, AnalyticsCenter.PROVIDERS.ALL);
        }
    }
}
