// Stand-in for Unity's UnityEngine.ScriptableObject: a data object created by CreateInstance (Awake and OnEnable run).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject() => name = "";

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillNulls(so);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            Lifecycle.Call(this, "Awake");
            Lifecycle.Call(this, "OnEnable");
        }
    }
}
