using System;
using AlreNor.Services.DevTools.Cache;

namespace AlreNor.Services.MetaGame
{
    /// <summary>
    /// Identifies this install: the id is made once and kept in DataCache, so it changes only when
    /// the cache is cleared.
    /// </summary>
    public class Session
    {
        const string IdKey = "SESSION_ID";

        static Session instance;
        public static Session Instance
        {
            get
            {
                if (instance == null)
                    instance = new Session();
                return instance;
            }
        }

        public string Id { get; private set; }

        Session()
        {
            Id = DataCache.GetValue(IdKey, "").AsString;
            if (string.IsNullOrEmpty(Id))
            {
                Id = Guid.NewGuid().ToString();
                DataCache.CacheValue(IdKey, Id);
            }
        }
    }
}
