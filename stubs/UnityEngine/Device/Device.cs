// Stand-in for Unity's UnityEngine.Screen, SystemInfo and Handheld: a phone-sized screen and device facts; vibrations
// are logged.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>Stable per machine and user: a hash of both names.</summary>
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
        public static bool supportsGyroscope { get; } = true;
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("[Handheld] Vibrate");
    }
}
