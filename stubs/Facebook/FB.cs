// Stand-in for the Facebook SDK for Unity (Facebook.Unity), with no network: Init completes on a later
// frame, app events are logged, and a Graph API call answers on a later frame with an empty Graph list
// ({"data":[]}).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult { }

    class GraphResult : IGraphResult
    {
        public string Error => null;
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object> { { "data", new List<object>() } };
        public string RawResult => "{\"data\":[]}";
        public bool Cancelled => false;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        static void Log(string text) => Debug.Log("[Facebook] " + text);

        public static void Init()
        {
            Log("Init");
            EngineHost.Post(() => IsInitialized = true);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Log("LogAppEvent " + logEvent + " " + valueToSum + " {" +
                string.Join(", ", (parameters ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)) + "}");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Log("API " + method + " " + query);
            EngineHost.Post(() => callback?.Invoke(new GraphResult()));
        }
    }
}
