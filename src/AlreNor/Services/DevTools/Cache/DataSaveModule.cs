using AlreNor.Libs.JSON;
using RSG;

namespace AlreNor.Services.DevTools.Cache
{
    /// <summary>
    /// Saved state kept in DataCache as the JSON of ToJSON, for the duration given to the
    /// constructor.
    /// </summary>
    public abstract class DataSaveModule : JSONBasedClass
    {
        private readonly int duration;
        private readonly TIME_UNIT unit;
        private string cacheKey;

        protected DataSaveModule(int duration, TIME_UNIT unit)
        {
            this.duration = duration;
            this.unit = unit;
        }

        /// <summary>
        /// Clears the state in memory; subclasses clear their own fields.
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Runs after a pull from the server; resolves true when done.
        /// </summary>
        public virtual IPromise<bool> CustomInit()
        {
            return Promise<bool>.Resolved(true);
        }

        public void Cache(string key)
        {
            cacheKey = key;
            DataCache.CacheValue(key, ToJSON(), duration, unit);
        }

        /// <summary>
        /// Resets, then inits from the cached JSON unless forceReset or nothing is cached.
        /// </summary>
        public void Restore(string key, bool forceReset = false)
        {
            cacheKey = key;
            Reset();

            JSONNode cached = DataCache.GetValue(key);
            if (!forceReset && cached != null)
                Init(cached.AsObject);
        }

        /// <summary>
        /// Caches again under the last key used by Cache or Restore; does nothing before either.
        /// </summary>
        public void Save()
        {
            if (cacheKey != null)
                Cache(cacheKey);
        }
    }
}
