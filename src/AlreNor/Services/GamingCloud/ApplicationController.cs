using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools;
using RSG;

namespace AlreNor.Services.GamingCloud
{
    /// <summary>
    /// Fetches this game's application record from the server and keeps it.
    /// </summary>
    public static class ApplicationController
    {
        /// <summary>
        /// Null until GetSelectedApplication has resolved.
        /// </summary>
        public static Application Application { get; private set; }

        /// <summary>
        /// Answers the kept record, unless there is none yet or forceReset asks for a new fetch.
        /// </summary>
        public static IPromise<Application> GetSelectedApplication(bool forceReset = false)
        {
            if (Application != null && !forceReset)
            {
                return Promise<Application>.Resolved(Application);
            }

            return DataLoader.GetOne<Application>("/public/application/get", "application", new JSONObject()).Then(application =>
            {
                Application = application;
                return application;
            });
        }
    }
}
