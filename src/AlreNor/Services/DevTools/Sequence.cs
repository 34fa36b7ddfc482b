/*
 * Steps are kept as factories and each becomes a fresh IEnumerator only when Play reaches it, so
 * the delays start over whenever the sequence is run again. Play steps through each enumerator by
 * hand and passes on whatever it yields, so the executor's coroutine waits on it. Between yields,
 * Play checks the flag that StopNow sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using AlreNor.Tools.Unity;
using UnityEngine;

namespace AlreNor.Services.DevTools
{
    /// <summary>
    /// Frame delays, real-time delays and actions run in order as one coroutine on
    /// MainThreadExecutor.
    /// </summary>
    public class Sequence
    {
        private readonly List<Func<IEnumerator>> steps = new List<Func<IEnumerator>>();
        /// <summary>
        /// Set by StopNow and cleared by Run; Play reads it before every step advance.
        /// </summary>
        private bool stopped;

        public bool IsRunning { get; private set; }

        public static Sequence Create()
        {
            return new Sequence();
        }

        /// <summary>
        /// Runs the action once delay seconds of real time have passed.
        /// </summary>
        public static void Run(Action action, float delay)
        {
            Create().AddRealTimeDelay(delay).AddAction(action).Run();
        }

        public Sequence AddFrameDelay(int frames)
        {
            steps.Add(() => WaitFrames(frames));
            return this;
        }

        public Sequence AddRealTimeDelay(float seconds)
        {
            steps.Add(() => WaitRealTime(seconds));
            return this;
        }

        public Sequence AddAction(Action action)
        {
            steps.Add(() => Do(action));
            return this;
        }

        public void Run()
        {
            stopped = false;
            IsRunning = true;
            MainThreadExecutor.ExecuteCoroutine(Play());
        }

        /// <summary>
        /// Skips every step not yet run.
        /// </summary>
        public void StopNow()
        {
            stopped = true;
            IsRunning = false;
        }

        private IEnumerator Play()
        {
            foreach (var step in steps)
            {
                IEnumerator routine = step();
                // Checked before each MoveNext, so after StopNow the current step yields nothing
                // more, though a WaitForSecondsRealtime already handed to Unity finishes its wait
                // first.
                while (!stopped && routine.MoveNext())
                {
                    yield return routine.Current;
                }
                if (stopped)
                    yield break;
            }
            // Reached only when every step ran without a stop; a stopped run had IsRunning cleared
            // by StopNow.
            IsRunning = false;
        }

        private static IEnumerator WaitFrames(int frames)
        {
            // Zero or negative frames yield nothing, so the step ends at once.
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
        }

        private static IEnumerator WaitRealTime(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
        }

        /// <summary>
        /// The action runs on the first MoveNext and nothing is yielded, so the next step starts in
        /// the same frame.
        /// </summary>
        private static IEnumerator Do(Action action)
        {
            action();
            yield break;
        }
    }
}
