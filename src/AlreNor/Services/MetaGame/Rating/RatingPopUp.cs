using AlreNor.Services.CustomUserData;
using UnityEngine;

namespace AlreNor.Services.MetaGame.Rating
{
    /// <summary>
    /// Asks the player to rate the app on its store page.
    /// </summary>
    public static class RatingPopUp
    {
        /// <summary>
        /// Opens the store page of this app and records "alreadyRatedApp", so a forced prompt is not shown again.
        /// </summary>
        public static void ShowRatePopUp(string title, string message, string location)
        {
            Debug.Log("Rating prompt at " + location + ": " + title + " / " + message);
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
            DataSave.Set("alreadyRatedApp", true);
        }
    }
}
