// Stand-in for Unity's UnityEngine.Screen, SystemInfo and Handheld: a phone-sized screen and device facts, settable by
// the host; vibrations are logged.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>Stable per machine and user: a hash of both names.</summary>
        public static string deviceUniqueIdentifier { get; set; } =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
        public static bool supportsGyroscope { get; set; } = true;
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("[Handheld] Vibrate");
    }
}
