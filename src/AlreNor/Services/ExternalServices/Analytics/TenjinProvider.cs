/*
 * A MonoBehaviour that reports analytics events to Tenjin. Unity's Start gets the Tenjin instance,
 * opts in a fixed list of device parameters and connects. OnApplicationPause fetches the instance
 * again and reconnects each time the app resumes. The IAnalyticsProvider Init does nothing, so the
 * component must have started in a scene before SendEvent uses the instance that Start assigns.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlreNor.Services.ExternalServices.Analytics
{
    public class TenjinProvider : MonoBehaviour, IAnalyticsProvider
    {
        private static readonly string API_KEY = "YOUR_TENJIN_API_KEY";

        public BaseTenjin TenjinInstance;

        // Use this for initialization
        void Start()
        {
            TenjinInstance = Tenjin.getInstance(API_KEY);

            List<string> optInParams = new List<string>()
            {
                "ip_address",
                "advertising_id",
                "developer_device_id",
                "limit_ad_tracking",
                "referrer",
                "iad",
                "os_version",
                "build_id",
                "device",
                "platform",
                "os_version_release",
                "connection_type",
                "timezone"
            };
            // The opt-in list is applied before Connect is called.
            TenjinInstance.OptInParams(optInParams);
            TenjinInstance.Connect();
        }

        public bool IsReady
        {
            get
            {
                return true;
            }
        }

        void IAnalyticsProvider.Init()
        {
        }

        public void SendEvent(string key, Dictionary<string, object> parameters = null)
        {
            // Only the "value" entry is forwarded, as a string; every other parameter is dropped.
            // Without it, the bare event name is sent.
            if(parameters != null && parameters.ContainsKey("value"))
            {
                TenjinInstance.SendEvent(key, parameters["value"].ToString());
                return;
            }

            TenjinInstance.SendEvent(key);
        }

        void OnApplicationPause(bool pause)
        {
            // pause is false when the app returns to the foreground, which is the only time the
            // connection is renewed.
            if (!pause)
            {
                TenjinInstance = Tenjin.getInstance(API_KEY);
                TenjinInstance.Connect();
            }
        }
    }
}
