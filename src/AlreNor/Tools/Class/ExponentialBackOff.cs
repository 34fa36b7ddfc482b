using System;

using AlreNor.Services.DevTools;

namespace AlreNor.Tools.Class
{
    /// <summary>
    /// After each failure, calls retry(n) for the n-th retry once initialDelay * factor^(n-1) seconds
    /// of real time have passed, at most maxRetries times until Succeded or Reset.
    /// </summary>
    public class ExponentialBackOff
    {
        private readonly Action<int> retry;
        private readonly float initialDelay;
        private readonly float factor;
        private readonly int maxRetries;
        private int retries;
        private Sequence pending;

        public ExponentialBackOff(Action<int> retry, float initialDelay, float factor, int maxRetries)
        {
            this.retry = retry;
            this.initialDelay = initialDelay;
            this.factor = factor;
            this.maxRetries = maxRetries;
        }

        public void Succeded()
        {
            Reset();
        }

        public void Failed()
        {
            if (retries >= maxRetries)
                return;

            float delay = initialDelay * (float)Math.Pow(factor, retries);
            int attempt = ++retries;
            pending = Sequence.Create().AddRealTimeDelay(delay).AddAction(() => retry(attempt));
            pending.Run();
        }

        /// <summary>
        /// Cancels a waiting retry and restarts the count.
        /// </summary>
        public void Reset()
        {
            retries = 0;
            if (pending != null && pending.IsRunning)
                pending.StopNow();
        }
    }
}
