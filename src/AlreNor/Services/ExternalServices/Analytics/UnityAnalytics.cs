/*
 * Sends events to Unity Analytics as custom events and reports ready while Analytics.enabled is
 * true. SendEvent splits the key on colons in the same way as the Facebook provider, so
 * "shop:coins" becomes event "shop" with a "name" parameter of "coins".
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;

namespace AlreNor.Services.ExternalServices.Analytics
{
    public class UnityAnalytics : IAnalyticsProvider
    {

        public bool IsReady
        {
            get
            {
                return global::UnityEngine.Analytics.Analytics.enabled;
            }
        }

        public void Init()
        {
        }

        public void SendEvent(string key, Dictionary<string, object> parameters = null)
        {
			var eventTokens = key.Split(':');

			var eventName = eventTokens[0];

            if (parameters == null)
            {
                // A null dictionary is replaced so that key tokens have somewhere to go. Tokens
                // overwrite caller entries with the same names.
                parameters = new Dictionary<string, object>();
            }

			if (eventTokens.Length > 1)
			{
				for (int i=1;i<eventTokens.Length;i++)
				{
					var parameterName = "key"+i;

					if(i==1)
					{
						parameterName = "name";
					}

					parameters[parameterName] = eventTokens[i];
				}
			}

			global::UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
        }
    }
}
