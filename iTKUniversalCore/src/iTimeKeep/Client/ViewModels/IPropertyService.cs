using iTimeKeepContracts.v3;
using Splat;
using System;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Per-user properties kept locally and sent to the server. Matter search sort is the one value
    /// stored only on the device.
    /// </summary>
    public interface IPropertyService
    {
        /// <summary>
        /// This value is special because Matter Search Sort does not go through the server
        /// </summary>
        /// <param name="value"></param>
        void SetMatterSearchSort(String value);


        /// <summary>
        /// This method is the syncronous equaivalent to SetAndSendToServerAsync. There are situations where
        /// we need to respond back quickly so future code can execute with the new values. This method does
        /// that by just setting the values locally and then sending the data to the server baically
        /// behind the scenes.
        /// </summary>
        /// <param name="key">Current user's key to save the value for</param>
        /// <param name="value">Value to store for the user, matches key</param>
        /// <typeparam name="T">Type of object to store for the value</typeparam>
        /// <returns>True if the value was saved to the server</returns>
        bool Set<T>(string key, T value);

        /// <summary>
        /// Retrieves the value for the key given/specified by the current user.  This value is local 
        /// and does NOT require a server call/lookup.
        /// </summary>
        /// <param name="key">Current user's key to retrieve the value for</param>
        /// <param name="defaultValue">Value to return if the stored value can't be deserialized - e.g., type mismatch</param>
        /// <typeparam name="T">Type of object to store for the value</typeparam>
        /// <returns>Current user's stored value; returns default(T) if the value can't be deserialized into T</returns>
        T Get<T>(string key, T defaultValue = default);

        /// <summary>
        /// This sets the value for the specific key for the user specified in the signin information. It does this synchronously so the value
        /// can be retrieved immediately after the return from the call (see <see cref="ApplicationController.SetProperty{T}"/>).
        /// 
        /// It calls the server SynchronizeProperty method to inform the server of the new value; however, it does not confirm the
        /// server update. If it fails to update then we might want to perform a retry.
        /// 
        /// NOTE: This method ALWAYS sets data for the current (local) user ONLY. DO NOT pass in newly signed-in users as this method does
        /// not lookup credentials from the server. If you need that behavior, pass forPrincipal=true (updates exactly as before) or invoke
        /// <see cref="SetAndSendToServerAsync{T}"/> to set data for newly signed-in users.
        /// </summary>
        /// <param name="key">A string specifying the key to which the data is stored. Must be non-null and non-empty.</param>
        /// <param name="value">An object of type <typeparamref name="T"/> specifying the value to be associated with the key. Must be non-null.</param>
        /// <param name="forPrincipal">set to true if we are updating the data for the newly logged-in user - this will pass the credentials</param>
        /// <typeparam name="T">The type of <paramref name="value"/>. Must be non-null.</typeparam>
        /// <returns>if the call was successful </returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// <paramref name="key"/> is null, or
        /// <paramref name="value"/> is null, or
        /// the current value is not null but has a <see cref="Type"/> different than the one specified by <typeparamref name="T"/>
        /// </exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="key"/> is an empty string or null properties are attempted to be saved</exception>
        /// <exception cref="T:System.InvalidProgramException">the PrincipalCredentials are null so we can't find the sessionId</exception>
        bool SetAndSendToServer<T>(string key, T value, bool forPrincipal = false);

        /// <summary>
        /// This sets the value for the specific key for the user specified in the signin information. It does this synchronously so the value
        /// can be retrieved immediately after the return from the call (see <see cref="ApplicationController.SetProperty{T}"/>).
        /// 
        /// It calls the server SynchronizeProperty method to inform the server of the new value; however, it does not confirm the
        /// server update. If it fails to update then we might want to perform a retry.
        /// 
        /// NOTE: This method differs from <see cref="O:Set"/> in that it does not ignore the new value if it has the same value as the current store and it
        /// calls SynchronizeProperty which updates the server. NOTE: This was changed to only update if the part of the value has changed. Some browsers were
        /// invoking LastEntryDate even if it didn't have value. With this change we are being more cautious setting just part of the value
        /// </summary>
        /// <param name="key">A string specifying the key to which the data is stored. Must be non-null and non-empty.</param>
        /// <param name="value">An object of type <typeparamref name="T"/> specifying the value to be associated with the key. Must be non-null.</param>
        /// <param name="forPrincipal">set to true if we are updating the data for the newly logged-in user - this will pass the credentials</param>
        /// <typeparam name="T">The type of <paramref name="value"/>. Must be non-null.</typeparam>
        /// <returns></returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// <paramref name="key"/> is null, or
        /// <paramref name="value"/> is null, or
        /// the current value is not null but has a <see cref="Type"/> different than the one specified by <typeparamref name="T"/>
        /// </exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="key"/> is an empty string or null properties are attempted to be saved</exception>
        /// <exception cref="T:System.InvalidProgramException">the PrincipalCredentials are null so we can't find the sessionId</exception>
        Task<bool> SetAndSendToServerAsync<T>(string key, T value, bool forPrincipal = false);
    }
}
