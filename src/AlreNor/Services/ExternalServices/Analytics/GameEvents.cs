using System.Collections.Generic;

namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// Game loop events, sent to every provider. EndGame reports the progression of the last
    /// StartGame, so it must follow one.
    /// </summary>
    public static class GameEvents
    {
        static string progression01;
        static string progression02;

        /// <summary>
        /// mode and level become the progression ("Stage", "12"); character is the skin played.
        /// </summary>
        public static void StartGame(string mode, int level, string character)
        {
            progression01 = mode;
            progression02 = level.ToString();
            AnalyticsCenter.SendEvent(CommonEventName.StartGame, new Dictionary<string, object>()
            {
                { "progression01", progression01 },
                { "progression02", progression02 },
                { "character", character }
            }, AnalyticsCenter.PROVIDERS.ALL);
        }

        /// <summary>
        /// value is the event value (1 for a win, 0 for a loss in the game).
        /// </summary>
        public static void EndGame(COMPLETION_STATUS status, int score, string reason, int value)
        {
            AnalyticsCenter.SendEvent(CommonEventName.EndGame, value, new Dictionary<string, object>()
            {
                { "status", status.ToString().ToLower() },
                { "progression01", progression01 },
                { "progression02", progression02 },
                { "score", score },
                { "reason", reason }
            }, AnalyticsCenter.PROVIDERS.ALL);
        }

        /// <summary>
        /// Sent as "open_menu:" + name, so Unity and Facebook get the menu as the "name" parameter.
        /// </summary>
        public static void OpenMenu(string name)
        {
            AnalyticsCenter.SendEvent(CommonEventName.OpenMenu + ":" + name, null, AnalyticsCenter.PROVIDERS.ALL);
        }
    }
}
