using System;
using System.Collections;
using System.Collections.Concurrent;

using UnityEngine;

namespace AlreNor.Tools.Unity
{
    /// <summary>
    /// Runs actions and coroutines on the main thread through an object created on first use
    /// and kept across scene loads.
    /// </summary>
    public class MainThreadExecutor : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
        private static MainThreadExecutor instance;

        private static MainThreadExecutor GetInstance()
        {
            if (instance == null)
            {
                var gameObject = new GameObject("MainThreadExecutor");
                DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<MainThreadExecutor>();
            }
            return instance;
        }

        /// <summary>
        /// Queues the action for the next Update. The queue is thread-safe; the executor itself is created
        /// on the first call, which must come from the main thread.
        /// </summary>
        public static void ExecuteInUpdate(Action action)
        {
            actions.Enqueue(action);
            GetInstance();
        }

        public static void ExecuteCoroutine(IEnumerator routine)
        {
            GetInstance().StartCoroutine(routine);
        }

        private void Update()
        {
            Action action;
            while (actions.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
