/*
 * Keeps an in-memory cache of values serialized to JSON strings, keyed by string. GetAndFetch is
 * the central read path. On a miss, or when the cached value fails the caller's validation
 * predicate, it awaits Fetch. On a valid hit, it returns the cached value at once and starts a
 * Fetch in the background to refresh the entry. Fetch calls the supplied function and stores its
 * result through AddToCache only when the connectivity service reports internet; offline, it just
 * rereads the cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Splat;
using Newtonsoft.Json;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels
{
    public class CacheService : ICacheService, IEnableLogger
    {
        private readonly IConnectivityService _connectivityService;
        
        private ConcurrentDictionary<string,string> _cache;
        
        public CacheService(IConnectivityService? connectivityService = null)
        {
            _connectivityService = connectivityService ?? Factory.Resolve<IConnectivityService>();
            _cache = new ConcurrentDictionary<string,string>();
        }

        /// <summary>
        /// A cached response counts as valid only when iTimeKeepUtils.IsError does not flag its
        /// status and its Response list passes IsNotNullOrEmpty; anything else forces a blocking
        /// fetch.
        /// </summary>
        public Task<ServiceResponse<IEnumerable<T>>> ExecuteWithCache<T>(string key, Func<Task<ServiceResponse<IEnumerable<T>>>> func)
        {
            return GetAndFetch(key
                , func
                , response => !iTimeKeepUtils.IsError(response.Status) && response.Response.IsNotNullOrEmpty());
        }

        /// <summary>
        /// Example: on a first call for key "x" the cache is empty, so the caller waits for func.
        /// On a second call the stored JSON is deserialized and returned, while func runs again in
        /// the background and overwrites the entry.
        /// </summary>
        private async Task<T> GetAndFetch<T>(string key, Func<Task<T>> func
            , Func<T, bool> cacheValidationPredicate, ExpirationDays expirationDays=ExpirationDays.ShortExpirationDays)
        {
            try
            {
                //Retrieve the item we want from the cache..
                var cached = await GetAsync<T>(key);
                //if cache is missing or invalid, fetch a new one from server.
                if (cached == null || !cacheValidationPredicate(cached))
                {
                    // When offline, Fetch only rereads the cache, so a miss stays default(T) here.
                    cached = await Fetch(key, func, expirationDays);
                }
                else
                {
#pragma warning disable CS4014
                    // The refresh is not awaited, so the caller gets the cached value immediately;
                    // exceptions from this task are stored on it and never reach the catch below.
                    Task.Run(() => Fetch(key, func, expirationDays));
#pragma warning restore CS4014
                }
                return cached;
            }
            catch(Exception e)
            {
                this.Log().Debug(e.Message);
                this.Log().Debug(e.StackTrace);
                // Any failure in the read or the awaited fetch is only logged at Debug level;
                // callers get default(T), which is null for reference types.
                return default;
            }   
        }

        public async Task<T> Fetch<T>(string key, Func<Task<T>> func, ExpirationDays expirationDays=ExpirationDays.ShortExpirationDays)
        {
            if (!_connectivityService.HasInternet())
            {
                return await GetAsync<T>(key);
            }

            var result = await func();
            await AddToCache(key, result, expirationDays);
            return result;
        } 

        private Task<T> GetAsync<T>(string key)
        {
            // The TryGetValue below still guards against the key being removed between the two
            // checks.
            if (_cache.ContainsKey(key) == false)
            {
                return Task.FromResult(default(T));
            }
            
            if(!_cache.TryGetValue(key, out var raw))
                return Task.FromResult(default(T));

            // Every read deserializes the stored JSON again, so each caller gets its own new
            // instance.
            var value = Deserialize<T>(raw);

            return Task.FromResult(value);
        }

        private static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }

        private static string Serialize<T>(T input)
        {
            return JsonConvert.SerializeObject(input);
        }

        public Task<T> GetAndUpdateLocalCache<T>(string key, Func<Task<T>> backendCall, ExpirationDays expirationDays=ExpirationDays.ShortExpirationDays)
        {
            return GetAndFetch(key, backendCall, t => t != null, expirationDays);
        }

        public Task<T> GetFromCache<T>(string key)
        {
            return GetAsync<T>(key);
        }

        public Task AddToCache<T>(string key, T item, ExpirationDays expirationDays=ExpirationDays.ShortExpirationDays)
        {
            // The last write wins; an existing entry is replaced by the newly serialized item.
            _cache.AddOrUpdate(key, Serialize(item), (key2, existingVal) => Serialize(item));
            return Task.FromResult(0);
        }
        
        public void FlushCache(string key = null)
        {
            // A null or empty key drops every entry by swapping in a fresh dictionary.
            if (string.IsNullOrEmpty(key))
            {
                _cache = new ConcurrentDictionary<string, string>();
            }
            else
            {
                if (_cache.ContainsKey(key))
                {
                    _cache.TryRemove(key, out _);
                }
            }
        }

        public void InitCache(string pin) { }
    }
}
