using System;
using System.Collections;
using UnityEngine;

namespace Shell.Tools.Extensions
{
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Runs action on the first frame condition is true, in a coroutine of behaviour (stopped with it).
        /// </summary>
        public static void Wait(this MonoBehaviour behaviour, Func<bool> condition, Action action)
        {
            behaviour.StartCoroutine(WaitRoutine(condition, action));
        }

        private static IEnumerator WaitRoutine(Func<bool> condition, Action action)
        {
            while (!condition())
            {
                yield return null;
            }
            action();
        }
    }
}
