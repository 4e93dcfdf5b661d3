/*
 * Declares a keyed cache, initialised with a PIN, that wraps backend calls so their results can be
 * read from or stored in the cache with an expiration period.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// The values are day counts, 5 for short and 30 for long, and ShortExpirationDays is the
    /// default in every method here that takes one.
    /// </summary>
    public enum ExpirationDays
    {
        ShortExpirationDays = 5,
        LongExpirationDays = 30
    }

    public interface ICacheService
    {
        Task<ServiceResponse<IEnumerable<T>>> ExecuteWithCache<T>(string key, Func<Task<ServiceResponse<IEnumerable<T>>>> func);

        /// <summary>
        /// The key defaults to null when omitted.
        /// </summary>
        void FlushCache(string key = null);

        Task<T> GetAndUpdateLocalCache<T>(string key, Func<Task<T>> backendCall, ExpirationDays expirationDays = ExpirationDays.ShortExpirationDays);

        Task<T> GetFromCache<T>(string key);

        Task AddToCache<T>(string key, T item, ExpirationDays expirationDays = ExpirationDays.ShortExpirationDays);

        void InitCache(string pin);

        Task<T> Fetch<T>(string key, Func<Task<T>> func, ExpirationDays expirationDays = ExpirationDays.ShortExpirationDays);
    }
}
