/*
 * Translates generic analytics events into GameAnalytics SDK calls. Init attaches a GameAnalytics
 * component to a new GameObject before calling Initialize. SendEvent picks a call by comparing the
 * key with CommonEventName constants. Start and end of game become progression events, earned and
 * spent resources become resource-flow events, and successful in-app transactions are dropped. Any
 * other key becomes a design event. Each branch indexes parameters directly, so a null dictionary
 * or a missing required key throws.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using GameAnalyticsSDK;

namespace AlreNor.Services.ExternalServices.Analytics
{	
    public class GameAnalyticsProvider : IAnalyticsProvider
    {
        public bool IsReady
        {
            get
            {
                return true;
            }
        }

        public void Init()
        {
            var go = new GameObject("GameAnalytics");
			go.AddComponent<GameAnalytics>();

            GameAnalytics.Initialize();
        }

        public void SendEvent(string key, Dictionary<string, object> parameters)
        {	
            // StartGame event
            if (string.Equals(key, CommonEventName.StartGame))
            {
                // "progression01" is required; "progression02" is optional and is passed as null
                // when absent.
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, parameters["progression01"].ToString(), (parameters.ContainsKey("progression02") ? parameters["progression02"].ToString() : null));                
                return;
            }
            
            // EndGame or FailGame
            if (string.Equals(key, CommonEventName.EndGame))
            {
                // Only the exact status "fail" maps to Fail; any other status counts as Complete.
                // Score defaults to 0, and Convert.ToInt32 accepts ints, longs or numeric strings.
                var status = (string)parameters["status"];

                GameAnalytics.NewProgressionEvent(status.Equals("fail") ? GAProgressionStatus.Fail : GAProgressionStatus.Complete,
                                parameters["progression01"].ToString(),
                                parameters.ContainsKey("progression02") ? parameters["progression02"].ToString() : null,
                                null,
                                parameters.ContainsKey("score") ? Convert.ToInt32(parameters["score"]) : 0);
                return;
            }

            // InApp purchase
            if (string.Equals(key, CommonEventName.InAppTransactionSucceeded))
            {
                // Successful purchases produce no GameAnalytics call at all.
                return;                
            }
            
            // EarnedResources or SpentResources
            if (string.Equals(key, CommonEventName.EarnedResources) || string.Equals(key, CommonEventName.SpentResources))
            {
                // Earned maps to Source and spent to Sink. "amount" must be a boxed float and the
                // other three entries strings, or the casts throw.
                GameAnalytics.NewResourceEvent(
                    (string.Equals(key, CommonEventName.EarnedResources) ? GAResourceFlowType.Source : GAResourceFlowType.Sink),
                    (string)parameters["name"], (float)parameters["amount"], (string)parameters["itemType"], (string)parameters["itemId"]);
                return;
            }

            // "value" must be a boxed float when present. If it is absent, each event counts as 1.
            GameAnalytics.NewDesignEvent(key, parameters.ContainsKey("value") ? (float)parameters["value"] : 1f);
        }   
    }
}
