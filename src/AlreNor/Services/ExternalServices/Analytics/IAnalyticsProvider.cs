using System.Collections.Generic;

namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// One analytics back end. AnalyticsCenter creates it, calls Init once, and sends an event only
    /// while IsReady; each event comes with a dictionary of its own that the provider may change.
    /// </summary>
    public interface IAnalyticsProvider
    {
        bool IsReady { get; }

        void Init();

        void SendEvent(string key, Dictionary<string, object> parameters);
    }
}
