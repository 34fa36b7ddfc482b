// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent, UnityEvent<T0> keeping their
// runtime listeners in a list (not copied by Instantiate, as in Unity) and calling them in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;

        List<Delegate> Calls => calls ??= new List<Delegate>();

        protected void Add(Delegate call) => Calls.Add(call);
        /// <summary>The listeners at the time of the call, so a listener may add or remove listeners.</summary>
        protected Delegate[] Listeners => Calls.ToArray();

        public void RemoveAllListeners() => Calls.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in Listeners) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners) call(arg0);
        }
    }
}
