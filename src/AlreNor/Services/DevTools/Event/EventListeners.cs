/*
 * Keeps, per event name, a list of owner and callback pairs. Add wraps each typed callback in one
 * that takes an object and casts it back to T. Notify first prunes pairs whose owner compares
 * equal to null, then calls the rest in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace AlreNor.Services.DevTools.Event
{
    /// <summary>
    /// Callbacks by event name, each tied to an owner; callbacks whose owner has been destroyed are
    /// dropped when the event fires.
    /// </summary>
    internal class EventListeners
    {
        private readonly Dictionary<string, List<KeyValuePair<UnityEngine.Object, Action<object>>>> listeners =
            new Dictionary<string, List<KeyValuePair<UnityEngine.Object, Action<object>>>>();

        internal void Add<T>(UnityEngine.Object owner, string name, Action<T> callback)
        {
            List<KeyValuePair<UnityEngine.Object, Action<object>>> list;
            if (!listeners.TryGetValue(name, out list))
            {
                list = new List<KeyValuePair<UnityEngine.Object, Action<object>>>();
                listeners.Add(name, list);
            }

            // The cast runs at notify time: a value that is not a T, such as an int sent to an
            // Action<string>, throws InvalidCastException from inside Notify.
            list.Add(new KeyValuePair<UnityEngine.Object, Action<object>>(owner, value => callback((T)value)));
        }

        internal void Notify(string name, object value)
        {
            List<KeyValuePair<UnityEngine.Object, Action<object>>> list;
            if (!listeners.TryGetValue(name, out list))
                return;

            // UnityEngine.Object overloads ==, so an owner that has been destroyed compares equal
            // to null and its pair is removed here.
            list.RemoveAll(listener => listener.Key == null);
            // A copy is looped over, so a callback may call Add for this name without breaking the
            // loop; pairs added that way are called from the next Notify on.
            foreach (var listener in list.ToArray())
            {
                // An owner that already compares equal to null when its turn comes is skipped.
                if (listener.Key != null)
                    listener.Value(value);
            }
        }
    }
}
