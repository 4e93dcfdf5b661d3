/*
 * Contract for a store of account data opened with a PIN: credentials, identifiers, region, token
 * and accepted SSL certificates are properties, and the vault can have its PIN changed, be reset,
 * be checked for corruption or expired verification, and round-trip through a string.
 */
using iTimeKeepContracts.v3;
using System.Collections.Generic;

namespace iTimeKeep.Client.Services
{
    public interface IVaultService
    {
        string PinSource { get; set; }
        string UserName { get; set; }
        int UserId { get; set; }
        int SubscriptionId { get; set; }

        /// <summary>
        /// Unique device identifier
        /// </summary>
        string DeviceId { get; set; }

        /// <summary>
        /// Authentication token
        /// </summary>
        string AuthenticationToken { get; set; }

        /// <summary>
        /// Authority issuer to verify that SecurityToken exist.
        /// </summary>
        string SignInAuthority { get; set; }

        List<CertificateInformation> ValidSslCertificates { get; }
        string Password { get; set; }
        string DefaultPin { get; }

        string Region { get; set; }
        string Serialize();
        /// <summary>
        /// Returns a boolean, so callers can tell whether the serialized string was accepted.
        /// </summary>
        bool Deserialize(string serializedData);
        void OpenVault(string pin);
        void ChangePin(string newPin);
        bool IsVaultOpened();
        bool UserVerificationExpired();
        void Reset();
        bool AppearsCorrupted();
        /// <summary>
        /// The parameter is a closing time in UTC.
        /// </summary>
        void AutoCloseVaultOn(System.DateTime utcClosingTime);
        string GetKey_PIN();
        bool IsPinValid(string pin);
    }
}
