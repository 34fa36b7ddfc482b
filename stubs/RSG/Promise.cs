// Stand-in for the RSG C# Promises library (namespace RSG), written from its callers. Callbacks run
// synchronously when a promise settles (at once if it already has); an exception thrown by a callback
// rejects the promise that callback's Then/Catch returned; a rejection passes down the chain to the
// first Catch. Settling a promise twice throws, as RSG does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public interface IRejectable
    {
        void Reject(Exception ex);
    }

    /// <summary>
    /// RSG's IPromise also has Done, Finally, Progress and Then overloads that take an onRejected
    /// callback; only these overloads are declared here.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<C> Then<C>(Func<IPromise<C>> onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved);
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise Then(Action<T> onResolved);
        IPromise<C> Then<C>(Func<T, C> transform);
        IPromise Catch(Action<Exception> onRejected);
        IPromise<T> Catch(Func<Exception, T> onRejected);
        IPromise<T> Catch(Func<Exception, IPromise<T>> onRejected);
    }

    /// <summary>State, settling and chaining shared by Promise and Promise&lt;T&gt;.</summary>
    public abstract class PromiseBase<T> : IRejectable
    {
        public PromiseState CurState { get; private set; }
        T value;
        Exception error;
        List<Action> waiting = new List<Action>();

        protected void Settle(PromiseState state, T v, Exception e)
        {
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Promise is already " + CurState);
            CurState = state;
            value = v;
            error = e;
            var list = waiting;
            waiting = null;
            foreach (var a in list) a();
        }

        public void Reject(Exception ex) => Settle(PromiseState.Rejected, default, ex);

        /// <summary>
        /// Returns next, settled once this one is: onResolved(next, value), or onRejected(next, error)
        /// (by default the rejection passes on). A throw from either rejects next.
        /// </summary>
        protected P Chain<P>(P next, Action<P, T> onResolved, Action<P, Exception> onRejected = null) where P : IRejectable
        {
            onRejected ??= (p, e) => p.Reject(e);
            Action run = () =>
            {
                try
                {
                    if (CurState == PromiseState.Resolved) onResolved(next, value);
                    else onRejected(next, error);
                }
                catch (Exception ex) { next.Reject(ex); }
            };
            if (CurState == PromiseState.Pending) waiting.Add(run);
            else run();
            return next;
        }
    }

    public class Promise<T> : PromiseBase<T>, IPromise<T>
    {
        public void Resolve(T value) => Settle(PromiseState.Resolved, value, null);

        public IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved) =>
            Chain(new Promise<C>(), (p, v) => onResolved(v).Then(p.Resolve).Catch(p.Reject));

        public IPromise Then(Func<T, IPromise> onResolved) =>
            Chain(new Promise(), (p, v) => onResolved(v).Then(p.Resolve).Catch(p.Reject));

        public IPromise Then(Action<T> onResolved) =>
            Chain(new Promise(), (p, v) => { onResolved(v); p.Resolve(); });

        public IPromise<C> Then<C>(Func<T, C> transform) =>
            Chain(new Promise<C>(), (p, v) => p.Resolve(transform(v)));

        public IPromise Catch(Action<Exception> onRejected) =>
            Chain(new Promise(), (p, v) => p.Resolve(), (p, e) => { onRejected(e); p.Resolve(); });

        public IPromise<T> Catch(Func<Exception, T> onRejected) =>
            Chain(new Promise<T>(), (p, v) => p.Resolve(v), (p, e) => p.Resolve(onRejected(e)));

        public IPromise<T> Catch(Func<Exception, IPromise<T>> onRejected) =>
            Chain(new Promise<T>(), (p, v) => p.Resolve(v), (p, e) => onRejected(e).Then(p.Resolve).Catch(p.Reject));

        public static IPromise<T> Resolved(T value)
        {
            var p = new Promise<T>();
            p.Resolve(value);
            return p;
        }

        public static IPromise<T> Rejected(Exception ex)
        {
            var p = new Promise<T>();
            p.Reject(ex);
            return p;
        }

        public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises) => All((IEnumerable<IPromise<T>>)promises);

        /// <summary>Resolves with every value, in order, once all resolve; rejects with the first rejection.</summary>
        public static IPromise<IEnumerable<T>> All(IEnumerable<IPromise<T>> promises)
        {
            var list = promises.ToList();
            var results = new T[list.Count];
            int left = list.Count;
            var all = new Promise<IEnumerable<T>>();
            if (left == 0) all.Resolve(results);
            for (int i = 0; i < list.Count; i++)
            {
                int k = i;
                list[k].Then(v => { results[k] = v; if (--left == 0) all.Resolve(results); })
                       .Catch(e => { if (all.CurState == PromiseState.Pending) all.Reject(e); });
            }
            return all;
        }
    }

    /// <summary>
    /// RSG's non-generic Promise also offers static All, Race and Sequence; here only Resolved and
    /// Rejected exist.
    /// </summary>
    public class Promise : PromiseBase<object>, IPromise
    {
        public void Resolve() => Settle(PromiseState.Resolved, null, null);

        public IPromise Then(Action onResolved) =>
            Chain(new Promise(), (p, _) => { onResolved(); p.Resolve(); });

        public IPromise Then(Func<IPromise> onResolved) =>
            Chain(new Promise(), (p, _) => onResolved().Then(p.Resolve).Catch(p.Reject));

        public IPromise<C> Then<C>(Func<IPromise<C>> onResolved) =>
            Chain(new Promise<C>(), (p, _) => onResolved().Then(p.Resolve).Catch(p.Reject));

        public IPromise Catch(Action<Exception> onRejected) =>
            Chain(new Promise(), (p, _) => p.Resolve(), (p, e) => { onRejected(e); p.Resolve(); });

        public static IPromise Resolved()
        {
            var p = new Promise();
            p.Resolve();
            return p;
        }

        public static IPromise Rejected(Exception ex)
        {
            var p = new Promise();
            p.Reject(ex);
            return p;
        }
    }
}
