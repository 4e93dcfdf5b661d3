/*
 * Holds one named vault value plus the protection level that tells GetValue whether to decrypt it
 * and with which key.
 */
namespace iTimeKeep.Client.Services
{
    public class VaultEntry
    {
        public enum ProtectionLevel { PLATFORM, APP, PIN };

        public string Name { get; set; }

        public ProtectionLevel Protection { get; set; }

        public string Value { get; set; }
    }
}
