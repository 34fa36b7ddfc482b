/*
 * A static logging front end. Log, LogWarning and LogError each take no tag (Shell), a LogSource,
 * or a custom string tag, and all funnel into SubLog. SubLog prefixes a UTC timestamp, appends
 * extra objects separated by spaces, picks the tag name and forwards to U. Warnings and errors are
 * always forwarded. Plain logs pass only when ConsoleTagEnablerObject enables them; that object is
 * loaded lazily from Resources or created empty in memory.
 */
using System;

using ConsoleUtilities;
using AlreNor.Services.DevTools;

using UnityEngine;

namespace AlreNor.Services.UI.UltimateConsole
{
    public static class ShellLog
    {
        /// <summary>
        /// Set only by CreateTagScriptableObject.
        /// </summary>
        public static ConsoleTagEnablerObject consoleTagEnablerObject { get; private set; }
        
        public enum LogSource
        {
            ABTesting,
            Achievements,
            Ads,
            Analytics,
            CrossPromotion,
            IAP,
            Notifications,
            PatternManager,
            Sequence,
            Shell,
            Shop,
            Web,
        }
        
        enum LogType
        {
            Log,
            Warning,
            Error
        }

        public static void LogError(object text, params object[] objs)
        {
            LogError(LogSource.Shell, text, objs);
        }
        
        public static void LogError(LogSource tag, object text, params object[] objs)
        {
            SubLog(string.Empty, tag, LogType.Error, text, objs);
        }
        
        /// <summary>
        /// Passes Shell as the source, but for plain logs only the custom-tags flag decides whether
        /// the line is printed.
        /// </summary>
        public static void LogError(string tag, object text, params object[] objs)
        {
            SubLog(tag, LogSource.Shell, LogType.Error, text, objs);
        }

        public static void LogWarning(object text, params object[] objs)
        {
            LogWarning(LogSource.Shell, text, objs);
        }
        
        public static void LogWarning(LogSource tag, object text, params object[] objs)
        {
            SubLog(string.Empty, tag, LogType.Warning, text, objs);
        }
        
        public static void LogWarning(string tag, object text, params object[] objs)
        {
            SubLog(tag, LogSource.Shell, LogType.Warning, text, objs);
        }

        public static void Log(object text, params object[] objs)
        {
            Log(LogSource.Shell, text, objs);
        }

        public static void Log(LogSource tag, object text, params object[] objs)
        {
            SubLog(string.Empty, tag, LogType.Log, text, objs);
        }
        
        /// <summary>
        /// A call whose first argument is a string and that has two or more arguments binds here,
        /// because string is a better match than object. The first string then becomes the tag, not
        /// the message.
        /// </summary>
        public static void Log(string tag, object text, params object[] objs)
        {
            SubLog(tag, LogSource.Shell, LogType.Log, text, objs);
        }

        static void SubLog(string customTag, LogSource sourceTag, LogType type, object text, params object[] objs)
        {
            // Example: text "hi" with objs {1, "x"} gives " [time] hi 1 x". The time uses
            // DateTime.ToString in the current culture.
            var finalText = " [" + DateTime.UtcNow.ToString() + "] " + text;
            foreach (var obj in objs)
                finalText += " " + obj;

            // Example: source Ads with no custom tag gives "ads", while the custom tag "net" is
            // used as given.
            var tagName = String.IsNullOrEmpty(customTag) ? sourceTag.ToString().ToLower() : customTag;
            
            switch(type)
            {
                case LogType.Warning:
                    U.LogWarning(finalText, tagName);
                    break;
                
                case LogType.Error:
                    U.LogError(finalText, tagName);
                    break;
                
                default:
                    // Only plain logs are filtered. Warnings and errors above skip this check.
                    bool shouldPrint = CheckIfTagIsEnabled(sourceTag, !String.IsNullOrEmpty(customTag));
                    if (!shouldPrint) return;
                        
                    U.Log(finalText, tagName);
                    break;
            }
         
        }

        /// <summary>
        /// For custom tags the source is ignored and only the custom-tags flag counts.
        /// </summary>
        static bool CheckIfTagIsEnabled(LogSource tag, bool isCustomTag)
        {
            if (consoleTagEnablerObject == null)
                CreateTagScriptableObject();

            if (isCustomTag)
                return consoleTagEnablerObject.AreCustomTagsEnabled();
            
            return consoleTagEnablerObject.IsTagEnabled(tag);
        }
        
        /// <summary>
        /// If the asset at "Console/ConsoleTagEnablerObject" is missing, a fresh in-memory instance
        /// builds all sources disabled and custom tags enabled. In that case only plain logs with
        /// custom tags print.
        /// </summary>
        public static void CreateTagScriptableObject()
        {
            if (consoleTagEnablerObject == null)
                consoleTagEnablerObject = Resources.Load<ConsoleTagEnablerObject>("Console/ConsoleTagEnablerObject");
            
            if (consoleTagEnablerObject == null)
                consoleTagEnablerObject = ScriptableObject.CreateInstance<ConsoleTagEnablerObject>();
        }
        
        /// <summary>
        /// Only the message is logged, under the Shell source. The stack trace is dropped.
        /// </summary>
        public static void LogError(Exception e)
        {
            LogError(e.Message);
        }
    }
}
