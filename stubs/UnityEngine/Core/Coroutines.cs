// Stand-in for Unity's coroutines and yield instructions (WaitForSeconds on scaled time, WaitForSecondsRealtime,
// WaitUntil, nested IEnumerator/Coroutine, AsyncOperation) and AsyncOperation itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        /// <summary>
        /// The end time is fixed at construction, so a reused instance never waits again; Unity's
        /// starts timing at the first check and resets after each wait.
        /// </summary>
        public WaitForSecondsRealtime(float time) => until = Time.realtimeSinceStartup + time;
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            EngineHost.coroutines.Add(this);
        }

        /// <summary>Called once a frame, after Update.</summary>
        internal void Resume()
        {
            bool ready = wait switch
            {
                WaitForSeconds _ => Time.time >= until,
                CustomYieldInstruction c => !c.keepWaiting,
                Coroutine c => c.done,
                AsyncOperation op => op.isDone,
                _ => true,
            };
            if (ready && !done) Step();
        }

        /// <summary>Runs the routine (and the routines it yields, innermost first) up to its next wait.</summary>
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested && !(wait is CustomYieldInstruction)) { stack.Push(nested); continue; }
                if (wait is WaitForSeconds s) until = Time.time + s.seconds;
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            EngineHost.coroutines.Remove(this);
        }
    }

    /// <summary>Pending until isDone turns true; EngineHost then raises completed once, on the main thread.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done, raised;
        Action<AsyncOperation> handlers;

        public AsyncOperation() => EngineHost.AddPending(this);

        public virtual bool isDone => done;

        public event Action<AsyncOperation> completed
        {
            add { if (raised) value(this); else handlers += value; }
            remove => handlers -= value;
        }

        internal void Raise()
        {
            raised = true;
            handlers?.Invoke(this);
        }
    }
}
