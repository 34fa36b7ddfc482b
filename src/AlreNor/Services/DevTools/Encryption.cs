using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace AlreNor.Services.DevTools
{
    public static class Encryption
    {
        /// <summary>
        /// Lower-case hex SHA-256 of "amount:timeStamp", so the server can check the two were sent
        /// together.
        /// </summary>
        public static string Encrypt(int amount, double timeStamp)
        {
            string text = amount + ":" + timeStamp.ToString(CultureInfo.InvariantCulture);
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
