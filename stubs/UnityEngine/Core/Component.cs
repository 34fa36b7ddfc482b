// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: a component lives on a GameObject;
// the engine loop (Lifecycle) calls its Awake/OnEnable/Start/Update/FixedUpdate/LateUpdate/OnDisable/OnDestroy by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledState, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);

        internal virtual bool IsEnabled => true;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy
            // a Transform and logs an error instead.
            if (this is Transform) { go.DestroyNow(); return; }
            if (enabledState) Lifecycle.Disable(this);
            Dispose();
        }

        /// <summary>Calls OnDestroy (when awoken) and detaches the component from its GameObject.</summary>
        internal void Dispose()
        {
            if (destroyed) return;
            destroyed = true;
            (this as MonoBehaviour)?.StopAllCoroutines();
            if (awoken) Lifecycle.Call(this, "OnDestroy");
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (value == enabledField) return;
                enabledField = value;
                if (value && awoken && go.activeInHierarchy) Lifecycle.Enable(this);
                else if (!value && enabledState) Lifecycle.Disable(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && go.activeInHierarchy;

        internal override bool IsEnabled => enabledField;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray()) co.Stop();
        }
    }
}
