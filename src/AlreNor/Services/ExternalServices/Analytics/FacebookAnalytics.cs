/*
 * Sends analytics events to the Facebook SDK. Readiness follows FB.IsInitialized and Init hands
 * off to FbWraper. SendEvent splits a colon-separated key into an event name plus extra
 * parameters, and takes an optional "value" entry out as the amount to sum.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

using AlreNor.Tools.Facebook;

namespace AlreNor.Services.ExternalServices.Analytics
{
    public class FacebookAnalytics : IAnalyticsProvider
    {
        public bool IsReady
        {
            get
            {                
                return FB.IsInitialized;
            }
        }        

        public void Init()
        {
            FbWraper.Init();
        }

        public void SendEvent(string key, Dictionary<string, object> parameters = null)
        {
			bool isFirstParameterNull = false;
			float valueToSum = 0;

			// A key such as "level:boss:3" gives event "level" with "name" = "boss" and "key2" =
			// "3"; a key with no colon gives just the event name.
			var eventTokens = key.Split(':');
			var eventName = eventTokens[0];

            if (parameters == null)
            {
			    isFirstParameterNull = true;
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

					// Tokens overwrite any caller entries that have the same names.
					parameters[parameterName] = eventTokens[i];

				}
			}

            if (parameters.ContainsKey("value"))
            {
                // "value" must be boxed as a float or this unboxing cast throws. It is removed so
                // it is not also sent as an ordinary parameter.
                valueToSum = (float)parameters["value"];
                parameters.Remove("value");
            }
            else
            {
            	isFirstParameterNull = true;
            }

			// Without a "value" entry, the SDK gets null as the sum rather than 0.
			if(isFirstParameterNull)
			{
				FB.LogAppEvent(eventName,null,parameters);
			}
			else
			{				
				FB.LogAppEvent(eventName, valueToSum,parameters);
			}
        }
    }
}
