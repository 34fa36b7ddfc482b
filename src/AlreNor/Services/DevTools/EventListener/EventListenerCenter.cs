using System;

using AlreNor.Services.DevTools.Event;
using UnityEngine;

namespace AlreNor.Services.DevTools.EventListener
{
    /// <summary>
    /// Named notifications whose subscribers end with their GameObject.
    /// </summary>
    public class EventListenerCenter
    {
        public static readonly EventListenerCenter Default = new EventListenerCenter();

        private readonly EventListeners listeners = new EventListeners();

        /// <summary>
        /// Notifies every subscriber of the name, even when the value did not change.
        /// </summary>
        public void SetValueAndForceNotify<T>(string name, T value)
        {
            listeners.Notify(name, value);
        }

        public void SubscribeUntilDestroy<T>(string name, GameObject owner, Action<T> callback, object unused = null)
        {
            listeners.Add(owner, name, callback);
        }
    }
}
