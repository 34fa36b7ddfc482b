// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders the host registers (build index = order of
// registration); loading one destroys every object not kept by DontDestroyOnLoad, then runs its builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active = new Scene { buildIndex = -1 };

        /// <summary>Host API: registers the builder of a scene.</summary>
        public static void Register(string sceneName, Action build) => scenes.Add((sceneName, build));

        internal static void Reset()
        {
            scenes.Clear();
            active = new Scene { buildIndex = -1 };
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(Index(sceneName));

        /// <summary>Loads at once when called from the host, in the next frame when called from game code (as Unity).</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!Valid(sceneBuildIndex)) return;
            if (EngineHost.inFrame) EngineHost.Post(() => Load(sceneBuildIndex, LoadSceneMode.Single));
            else Load(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(Index(sceneName), mode);

        /// <summary>Loads in a later frame; null (and an error logged) for a scene never registered, as Unity.</summary>
        static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode)
        {
            if (!Valid(index)) return null;
            var op = new AsyncOperation();
            EngineHost.Post(() =>
            {
                Load(index, mode);
                op.done = true;
            });
            return op;
        }

        static int Index(string sceneName) => scenes.FindIndex(s => s.name == sceneName);

        static bool Valid(int index)
        {
            if (index >= 0 && index < scenes.Count) return true;
            Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been registered.");
            return false;
        }

        /// <summary>Objects the builder creates wake together once it has finished, as a loaded scene's do.</summary>
        static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineHost.gameObjects.ToArray())
                    if (go.transform.parent == null && !go.keep) Object.DestroyImmediate(go);
                active = new Scene { name = scenes[index].name, buildIndex = index };
            }
            Lifecycle.suspended++;
            try { scenes[index].build(); }
            finally { Lifecycle.suspended--; }
            foreach (GameObject go in EngineHost.gameObjects.ToArray())
                if (go.transform.parent == null && go.active && !go.destroyed) Lifecycle.SetTreeActive(go, true);
        }
    }
}
