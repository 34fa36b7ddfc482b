/*
 * A static registry that maps string keys to save modules. Each module is cached locally under
 * "USER_DATA_" plus its key and synced with the server through the pull and push routes. A
 * GlobalSaveModule under "default" backs the typed Set/Get helpers. Pull sends the registered
 * keys, loads the returned object into the matching modules, caches them all, then awaits every
 * module's CustomInit. Push caches first and then posts the modules' JSON.
 */
using System;
using System.Collections.Generic;

using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.DevTools.Request;
using RSG;

namespace AlreNor.Services.CustomUserData
{
    /// <summary>
    /// The error flag set to true turns any use of this class into a compile error instead of a
    /// warning.
    /// </summary>
    [Obsolete("UserDataSaver module has been deprecated. Please use DataSave", true)]
    public static class UserDataSaver
    {
        private static readonly string PullRoute = "/custom_user_data/get";
        private static readonly string PushRoute = "/custom_user_data/send";
        
        private static readonly string KEY_CACHE = "USER_DATA";
        
        /// <summary>
        /// The setter swaps the whole registry. Modules in the old dictionary are neither cached
        /// nor carried over.
        /// </summary>
        private static Dictionary<string, DataSaveModule> modules = new Dictionary<string, DataSaveModule>();
        public static Dictionary<string, DataSaveModule> Modules
        {
            get{ return modules;}
            set { modules = value; }
        }

        /// <summary>
        /// This key shares the namespace with other modules. If a different module type is
        /// registered under "default", the cast in GetGlobalSave throws InvalidCastException.
        /// </summary>
        private static readonly string GLOBAL_KEY = "default";

        /// <summary>
        /// For an existing key, returns the registered module cast to T, which throws if it is
        /// another type. Otherwise it creates the module, registers it and restores it from cache,
        /// so a new module starts with locally saved data.
        /// </summary>
        public static T AddModule<T>(string key) where T : DataSaveModule, new()
        {
            if ( modules.ContainsKey(key))
                return (T)modules[key];
            
            var module = new T();
            
            modules.Add(key, module);
            // The restore must come after registration because RestoreFromCache looks the module
            // up in the dictionary.
            RestoreFromCache(key);
            return (T)modules[key];
        }

        /// <summary>
        /// Returns null for an unknown key. A module of another type makes the cast throw.
        /// </summary>
        public static T GetModule<T>(string key) where T: DataSaveModule
        {
            DataSaveModule module;
            if ( modules.TryGetValue(key, out module))
                return (T) module;
            
            return null;
        }

        /// <summary>
        /// The first call to any global helper creates and restores the global module.
        /// </summary>
        private static GlobalSaveModule GetGlobalSave()
        {
            return AddModule<GlobalSaveModule>(GLOBAL_KEY);
        }

        public static bool GlobalDataHasKey(string key)
        {
            return GetGlobalSave().HasKey(key);
        }

        public static void DeleteGlobalData(string key)
        {
            GetGlobalSave().DeleteKey(key);
        }

        /// <summary>
        /// Empties the global data in memory only. Nothing is cached or pushed here.
        /// </summary>
        public static void DeleteGlobalData()
        {
            GetGlobalSave().Reset();
        }

        private static void SetNode(string key, JSONNode value)
        {
            GetGlobalSave().Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            // The string, int and float values reach SetNode through JSONNode's implicit
            // conversions.
            SetNode(key, value);
        }

        public static void SetInt(string key, int value)
        {
            SetNode(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            SetNode(key, value);
        }

        private static JSONNode GetNode(string key, JSONNode defaultValue)
        {
            return GetGlobalSave().Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = null)
        {
            return GetNode(key, defaultValue);
        }

        /// <summary>
        /// Example: GetInt("coins") with no stored "coins" converts the default 0 to a node and
        /// back, returning 0.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            return GetNode(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return GetNode(key, defaultValue);
        }
        
        public static IPromise<bool> Pull()
        {
            // The request body is {"containers_id": [every registered key]}.
            JSONObject container = new JSONObject(); 
            var containers = new JSONArray();
          
            foreach (var key in modules.Keys)
            {
                containers.Add(key);
            }
            container.Add("containers_id", containers);

            return RequestHandler.Post(PullRoute, container)
                                 .Then(response =>
                                  {  
                                      JSONObject data = response.Data;
                                      // A response without "custom_user_data" rejects the promise
                                      // and leaves the modules untouched.
                                      if ( ! data.Has("custom_user_data"))
                                          return Promise<bool>.Rejected(new Exception("No Custom User Data"));
                                      
                                      // Server data is loaded and cached before CustomInit runs,
                                      // so each module's CustomInit sees the pulled values.
                                      Init(data["custom_user_data"].AsObject);

                                      List<IPromise<bool>> initPromises = new List<IPromise<bool>>();
                                      foreach (var module in modules.Values)
                                      {
                                          initPromises.Add(module.CustomInit());
                                      }

                                      // Resolves true once every CustomInit resolves. Any single
                                      // rejection rejects the whole pull.
                                      return Promise<bool>.All(initPromises)
                                                          .Then(results => true);
                                  });
        }

        public static IPromise<APIResponse> Push()
        {
            // Caching before posting keeps the local copy equal to what is sent, whether or not
            // the request succeeds.
            Cache();
            
            JSONObject container = new JSONObject(); 
            
            container.Add("custom_user_data", ToJSON());
         
            
            return RequestHandler.Post(PushRoute, container);
        }

        public static IPromise<APIResponse> Push(string key)
        {
            return Push(new [] {key});
        }

        /// <summary>
        /// Unknown keys are skipped by both Cache and ToJSON. An array with no registered keys
        /// posts an empty object.
        /// </summary>
        public static IPromise<APIResponse> Push(string[] keys)
        {
            Cache(keys); 
            
            JSONObject container = new JSONObject(); 
            container.Add("custom_user_data", ToJSON(keys));
            
            return RequestHandler.Post(PushRoute, container);
        }

        /// <summary>
        /// An unknown key does nothing. The reset module is not cached.
        /// </summary>
        public static void Reset(string key)
        {
            DataSaveModule module;
            if (modules.TryGetValue(key, out module))
            {
                module.Reset();
            }
        }

        /// <summary>
        /// Example: the key "shop" gives "USER_DATA_shop".
        /// </summary>
        public static string GetCacheKey(string key)
        {
            return KEY_CACHE +"_"+ key;
        }

        public static void Cache()
        {
            foreach (KeyValuePair<string, DataSaveModule> module in modules)
            {
                module.Value.Cache(GetCacheKey(module.Key));
            }
        }

        /// <summary>
        /// Finds the first registry entry whose value Equals the module and caches it under that
        /// entry's key. A module that is not registered is ignored.
        /// </summary>
        public static void Cache(DataSaveModule module)
        {
            if (!modules.ContainsValue(module))
                return;

            foreach (KeyValuePair<string, DataSaveModule> entry in modules)
            {
                if (!entry.Value.Equals(module))
                    continue;
                    
                entry.Value.Cache(GetCacheKey(entry.Key));
                break;
            }
        }

        public static void Cache(string key)
        {
            if (!modules.ContainsKey(key))
                return;
            
            modules[key].Cache(GetCacheKey(key));
        }

        public static void Cache(string[] keys)
        {
            foreach (var key in keys)
            {
                Cache(key);
            }
        }

        /// <summary>
        /// Restores every registered module, passing forceReset through to each module's Restore.
        /// </summary>
        public static void RestoreFromCache(bool forceReset = false)
        {
            foreach (var key in modules.Keys)
            {
                RestoreFromCache(key, forceReset);
            }
        }

        public static void RestoreFromCache(string key, bool forceReset = false)
        {
            if ( modules.ContainsKey(key) )
                modules[key].Restore(GetCacheKey(key), forceReset);
        }

        /// <summary>
        /// Keys in the server object with no registered module are ignored. Registered modules
        /// absent from it keep their current state. Each matched module is reset before Init, which
        /// is why ShopSaveModule gets a fresh list.
        /// </summary>
        private static void Init(JSONObject json)
        {
            foreach (var moduleKey in json.Keys)
            {
                if(!modules.ContainsKey(moduleKey))
                    continue;

                modules[moduleKey].Reset();
                modules[moduleKey].Init(json[moduleKey].AsObject);
            }
            
            // Caches every module, not only those just loaded.
            Cache();
        }

        /// <summary>
        /// Produces { moduleKey: moduleJSON } for every registered module.
        /// </summary>
        private static JSONObject ToJSON()
        {
            JSONObject json = new JSONObject();
            
            foreach (KeyValuePair<string, DataSaveModule> module in modules)
            {
                json.Add(module.Key, module.Value.ToJSON());
            }

            return json;
        }

        private static JSONObject ToJSON(string[] keys)
        {
            JSONObject json = new JSONObject();

            foreach (var key in keys)
            {
                if ( !modules.ContainsKey(key))
                    continue;
                
                json.Add(key, modules[key].ToJSON());
            }

            return json;
        }
    }
}
