/*
 * Contract for saving and reading back a single encryption key string.
 */
namespace iTimeKeep.Client.Services
{
    public interface IWatchSecureKeyService
    {
        void SaveEncryptionKey(string key);
        string GetEncryptionKey();
    }
}
