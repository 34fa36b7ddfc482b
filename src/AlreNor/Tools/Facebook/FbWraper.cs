using Facebook.Unity;

namespace AlreNor.Tools.Facebook
{
    /// <summary>
    /// Entry point to the Facebook SDK for the studio's services.
    /// </summary>
    public static class FbWraper
    {
        /// <summary>
        /// Initialises the SDK once; later calls do nothing.
        /// </summary>
        public static void Init()
        {
            if (!FB.IsInitialized)
            {
                FB.Init();
            }
        }
    }
}
