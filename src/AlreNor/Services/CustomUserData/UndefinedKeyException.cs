/*
 * An exception whose message ends with the key that was requested but not defined.
 */
using System;

namespace AlreNor.Services.CustomUserData
{
    public class UndefinedKeyException : Exception
    {
        public UndefinedKeyException(string key) : base("YOU ARE TRYING TO ACCESS A KEY THAT DOESN'T EXIST THE SHAMEFUL KEY IS → " + key)
        {
        }
    }
}
