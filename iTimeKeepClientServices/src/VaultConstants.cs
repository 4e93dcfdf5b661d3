/*
 * Names the entries that SettingsVault stores and groups them by protection level. Also holds the
 * allowed values of the PINSource entry.
 */
namespace iTimeKeep.Client.Services
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;

    public class VaultConstants
    {
        /// <summary>
        /// Values stored under the PINSource entry. AppearsCorrupted reads PIN entries with
        /// SettingsVault.DefaultPIN only when the source is DEFAULT.
        /// </summary>
        public class PINSources
        {
            public const string DEFAULT = "DEFAULT";
            public const string KEYPAD = "KEYPAD";
            public const string BIO = "BIO";
        }

        public const string PINSource = "PINSource";
        public const string VaultEntropy = "VaultEntropy";

        public const string UserName = "UserName";
        public const string UserId = "UserId";
        public const string SubscriptionId = "SubscriptionId";
        public const string DeviceId = "DeviceId";
        public const string AuthenticationToken = "AuthenticationToken";
        public const string ValidSSLCertificates = "ValidSSLCertificates";
        public const string HaveRequestedRemoteNotifications = "HaveRequestedRemoteNotifications";
        public const string SignInAuthority = "SignInAuthority";
        public const string Region = "Region";

        /// <summary>
        /// These lists match the case groups in SettingsVault.CreateProtectedEntry, which switches
        /// on the constants directly. Names in neither list are stored at APP level.
        /// </summary>
        public static readonly ReadOnlyCollection<string> PLATFORM = new ReadOnlyCollection<string>(new List<string>() { PINSource, VaultEntropy, HaveRequestedRemoteNotifications });
        public static readonly ReadOnlyCollection<string> PIN = new ReadOnlyCollection<string>(new List<string>() { DeviceId, AuthenticationToken, ValidSSLCertificates });

        /// <summary>
        /// Empty, so Reset removes every entry.
        /// </summary>
        public static readonly ReadOnlyCollection<string> PreserveUponReset = new ReadOnlyCollection<string>(new List<string>() { });
    }
}
