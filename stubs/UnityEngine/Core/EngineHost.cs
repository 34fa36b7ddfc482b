// The stand-in engine's own host API (no Unity counterpart): runs frames (fixed steps, Start, Update, coroutines,
// LateUpdate, posted actions, AsyncOperation completion, end-of-frame destroys) and advances simulated time.
// Lifecycle calls the magic methods (Awake, OnEnable, Start, Update...) by reflection, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 60f;
        public static string PlayerPrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in-playerprefs.json");
        public static string LastOpenedUrl;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> pendingStart = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly List<(Action action, float time, int frame)> posted = new List<(Action, float, int)>();
        static int frame;
        internal static bool inFrame;

        /// <summary>Destroys every object and clears scenes, time, PlayerPrefs cache, LastOpenedUrl and pending work.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (go.transform.parent == null) Object.DestroyImmediate(go);
            gameObjects.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            destroys.Clear();
            lock (posted) posted.Clear();
            lock (pending) pending.Clear();
            LastOpenedUrl = null;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) OneFrame();
        }

        static void OneFrame()
        {
            inFrame = true;
            frame++;
            Time.BeginFrame(FrameTime);
            // No fixed step runs while fixedDeltaTime is 0 (time scale 0), as in Unity.
            while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunStarts();
                Each("FixedUpdate");
                Time.inFixedStep = false;
            }
            RunStarts();
            Each("Update");
            foreach (Coroutine co in coroutines.ToArray()) co.Resume();
            Each("LateUpdate");
            RunPosted();
            CompleteAsync();
            RunDestroys();
            inFrame = false;
        }

        public static void Advance(float seconds)
        {
            Frame(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            for (float t = 0f; !condition(); t += FrameTime)
            {
                if (t >= maxSeconds) return false;
                OneFrame();
            }
            return true;
        }

        public static void RunUntilRequestsDone(float maxSeconds = 30f)
        {
            RunUntil(() => { lock (pending) return pending.Count == 0; }, maxSeconds);
        }

        /// <summary>Runs the action on the main thread in a later frame, after delaySeconds of unscaled time; thread-safe.</summary>
        public static void Post(Action action, float delaySeconds = 0f)
        {
            lock (posted) posted.Add((action, Time.unscaledTime + delaySeconds, frame));
        }

        /// <summary>Sends OnApplicationPause(paused) to every component of the active objects.</summary>
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Sends OnApplicationQuit to every component of the active objects.</summary>
        public static void Quit() => Broadcast("OnApplicationQuit");

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (Component c in AllComponents())
                if (c.awoken && c.go.activeInHierarchy) Lifecycle.Call(c, method, args);
        }

        internal static void AddPending(AsyncOperation op)
        {
            lock (pending) pending.Add(op);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        static IEnumerable<Component> AllComponents() => gameObjects.ToArray().SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed);

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    if (c.destroyed || !c.enabledState || c.started) continue;
                    c.started = true;
                    Lifecycle.Call(c, "Start");
                }
            }
        }

        static void Each(string method)
        {
            foreach (Component c in AllComponents())
                if (c.started && c.enabledState && !c.destroyed) Lifecycle.Call(c, method);
        }

        static void RunPosted()
        {
            Action[] due;
            lock (posted)
            {
                Predicate<(Action, float time, int frame)> isDue = p => p.time <= Time.unscaledTime && p.frame < frame;
                due = posted.FindAll(isDue).Select(p => p.action).ToArray();
                posted.RemoveAll(isDue);
            }
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Raises completed for finished operations; while some are under way, waits up to a frame of real time for them.</summary>
        static void CompleteAsync()
        {
            AsyncOperation[] ops;
            lock (pending) ops = pending.ToArray();
            // Unity's player never holds a frame for an unfinished operation; here the frame
            // blocks for up to FrameTime of real time until at least one pending operation is
            // done, so its completed callback can fire in this same frame.
            if (ops.Length > 0 && !ops.Any(o => o.isDone))
                SpinWait.SpinUntil(() => ops.Any(o => o.isDone), TimeSpan.FromSeconds(FrameTime));
            foreach (AsyncOperation op in ops.Where(o => o.isDone))
            {
                lock (pending) pending.Remove(op);
                try { op.Raise(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunDestroys()
        {
            var due = destroys.Where(d => d.time <= Time.time).ToArray();
            destroys.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.obj);
        }
    }

    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int suspended;

        /// <summary>The named instance method, public or private, declared on the type or a base type (cached).</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition);
                return methods[(type, name)] = m;
            }
        }

        internal static void Call(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m != null && m.GetParameters().Length == args.Length) Call(target, m, args);
        }

        /// <summary>Invokes the method, logging what it throws (as Unity does); an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(target, args);
                // Any invoked method that returns an IEnumerator runs as a coroutine here, Awake
                // and Update included, whereas Unity accepts a coroutine for Start but not for
                // Awake or Update.
                if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Awake (once), then OnEnable when enabled: called for a component whose object is active in the hierarchy.</summary>
        internal static void Wake(Component c)
        {
            if (suspended > 0) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (!c.destroyed && c.IsEnabled && !c.enabledState && c.go.activeInHierarchy) Enable(c);
        }

        internal static void Enable(Component c)
        {
            c.enabledState = true;
            if (!c.started && !EngineHost.pendingStart.Contains(c)) EngineHost.pendingStart.Add(c);
            Call(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            c.enabledState = false;
            Call(c, "OnDisable");
        }

        /// <summary>Wakes/enables (on) or disables (off) the components of go and of its active children.</summary>
        internal static void SetTreeActive(GameObject go, bool on)
        {
            if (on && suspended > 0) return;
            foreach (Component c in go.components.ToArray())
            {
                if (on && go.activeInHierarchy && !c.destroyed) Wake(c);
                else if (!on && c.enabledState) Disable(c);
            }
            if (!on)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) mb.StopAllCoroutines();
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) SetTreeActive(child.gameObject, on);
        }
    }
}
