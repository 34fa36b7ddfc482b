// Stand-in for the Tenjin attribution SDK (Tenjin, BaseTenjin): one instance per API key that logs
// what it is given.
using System.Collections.Generic;
using UnityEngine;

public static class Tenjin
{
    static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

    public static BaseTenjin getInstance(string apiKey)
    {
        if (!instances.TryGetValue(apiKey, out var instance))
            instances[apiKey] = instance = new BaseTenjin(apiKey);
        return instance;
    }
}

public class BaseTenjin
{
    readonly string apiKey;

    public BaseTenjin(string apiKey) => this.apiKey = apiKey;

    /// <summary>
    /// Calls here only write a log line, while the Tenjin SDK reports them to its service.
    /// </summary>
    void Log(string text) => Debug.Log("[Tenjin " + apiKey + "] " + text);

    public void OptInParams(List<string> parameters) => Log("OptInParams " + string.Join(",", parameters));
    public void Connect() => Log("Connect");
    public void SendEvent(string eventName) => Log("SendEvent " + eventName);
    public void SendEvent(string eventName, string eventValue) => Log("SendEvent " + eventName + " " + eventValue);
}
