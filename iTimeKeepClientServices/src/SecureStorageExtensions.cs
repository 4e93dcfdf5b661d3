/*
 * Typed wrappers over ISecureStorage's string store. Values are serialized to JSON with
 * Newtonsoft.Json on the way in and deserialized to T on the way out, with synchronous and async
 * pairs that behave the same.
 */
using iTimeKeepContracts.v3;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// Extensions for handling models in serializable information
    /// </summary>
    public static class SecureStorageExtensions
    {
        public static async Task<bool> StoreInformationAsync<T>(this ISecureStorage secureStorage, string key, object value) where T : new()
        {
            var jsonModel = JsonConvert.SerializeObject(value);

            // The bool from the underlying storage is passed through unchanged.
            return await secureStorage.StoreInformationAsync(key, jsonModel);
        }

        public static bool StoreInformation<T>(this ISecureStorage secureStorage, string key, object value) where T : new()
        {
            var jsonModel = JsonConvert.SerializeObject(value);
            return secureStorage.StoreInformation(key, jsonModel);
        }

        public static async Task<T> LoadInformationAsync<T>(this ISecureStorage secureStorage, string key) where T : new()
        {
            var jsonModel = await secureStorage.LoadInformationAsync(key);
            // A null from storage gives default(T), which is null for reference types despite the
            // new() constraint.
            return jsonModel != null ? JsonConvert.DeserializeObject<T>(jsonModel) : default(T);
        }

        public static T LoadInformation<T>(this ISecureStorage secureStorage, string key) where T : new()
        {
            var jsonModel = secureStorage.LoadInformation(key);
            return jsonModel != null ? JsonConvert.DeserializeObject<T>(jsonModel) : default(T);
        }
    }
}
