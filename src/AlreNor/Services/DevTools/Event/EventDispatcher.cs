using System;

namespace AlreNor.Services.DevTools.Event
{
    /// <summary>
    /// Named events with a payload; each listener ends when its owner is destroyed.
    /// </summary>
    public static class EventDispatcher
    {
        private static readonly EventListeners listeners = new EventListeners();

        public static void Listen<T>(ComponentListenerRef owner, string name, Action<T> callback, object unused = null)
        {
            listeners.Add(owner, name, callback);
        }

        public static void Trigger<T>(string name, T value)
        {
            listeners.Notify(name, value);
        }
    }
}
