using System;

using AlreNor.Tools.Unity;
using RSG;

namespace AlreNor.Tools.Extensions
{
    public static class PromiseExtensions
    {
        /// <summary>
        /// Runs the callback on the main thread once the promise resolves.
        /// </summary>
        public static Promise<T> ThenInMainThread<T>(this IPromise promise, Func<IPromise<T>> onResolved)
        {
            var result = new Promise<T>();
            promise.Then(ToMainThread)
                   .Then(onResolved)
                   .Then(value => result.Resolve(value))
                   .Catch(error => result.Reject(error));
            return result;
        }

        /// <summary>
        /// Runs the handler on the main thread when the promise rejects.
        /// </summary>
        public static void CatchInMainThread<T>(this IPromise<T> promise, Action<Exception> onRejected)
        {
            promise.Catch(error => MainThreadExecutor.ExecuteInUpdate(() => onRejected(error)));
        }

        private static IPromise ToMainThread()
        {
            var promise = new Promise();
            MainThreadExecutor.ExecuteInUpdate(promise.Resolve);
            return promise;
        }
    }
}
