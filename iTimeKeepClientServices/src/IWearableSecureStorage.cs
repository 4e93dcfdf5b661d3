/*
 * Contract for storing and loading string values by name.
 */
namespace iTimeKeep.Client.Services
{
    public interface IWearableSecureStorage
    {
        bool StoreInformation(string name, string value);
        string LoadInformation(string name);
    }
}
