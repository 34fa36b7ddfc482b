// Stand-in for Unity's Time, Debug (to stdout, tapped through Application.logMessageReceived), Application,
// PlayerPrefs (persisted as JSON to EngineHost.PlayerPrefsPath), Resources (nothing bundled), TextAsset and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledTime;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static float fixedTime;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => inFixedStep ? fixedTime : scaledTime;
        public static float realtimeSinceStartup => unscaledTime;

        internal static void BeginFrame(float frameTime)
        {
            unscaledDeltaTime = frameTime;
            unscaledTime += frameTime;
            scaledTime += frameTime * timeScale;
        }

        internal static void Reset()
        {
            scaledTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, type);
        }
    }

    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Listeners always get an empty stack trace here, where Unity passes the captured trace.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        public static string identifier { get; } = "com.sausageflip.game";
        public static ApplicationInstallMode installMode { get; set; } = ApplicationInstallMode.Store;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Unlike Unity, which asks the system to open the URL, this only logs it and records it on
        /// EngineHost.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            EngineHost.LastOpenedUrl = url;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(EngineHost.PlayerPrefsPath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(EngineHost.PlayerPrefsPath))
            : new Dictionary<string, string>();

        internal static void Reload() => values = null;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>
        /// Every change is written to the file at once, while Unity writes PlayerPrefs on Save or
        /// when the application quits.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllText(EngineHost.PlayerPrefsPath, JsonSerializer.Serialize(Values));
    }

    public static class Resources
    {
        /// <summary>Nothing is bundled with the stand-in: always null.</summary>
        public static T Load<T>(string path) where T : Object => null;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, where Unity's HeaderAttribute keeps it in a public header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped, where Unity's RangeAttribute keeps them in public min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }
}
