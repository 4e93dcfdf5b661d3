/*
 * Exposes a single SettingsVault through IVaultService, mapping each named property to a vault
 * entry and forwarding the vault's lifecycle calls. Writes go through AddOrUpdateValue. DeviceId
 * and AuthenticationToken need an open vault for both reading and writing. UserName, UserId,
 * SubscriptionId, SignInAuthority and Region need it only for writing. Only PinSource works fully
 * while the vault is closed. ValidSslCertificates and Password are plain in-memory members, so
 * Serialize does not include them.
 */
namespace iTimeKeep.Client.Services
{
    using System;
    using System.Collections.Generic;

    public class VaultService : IVaultService
    {
        private readonly SettingsVault _vault;

        public VaultService()
        {
            _vault = new SettingsVault();
            ValidSslCertificates = new List<CertificateInformation>();
        }

        public string PinSource
        {
            // Falls back to DEFAULT when no PINSource entry exists, as on a fresh or reset vault.
            get { return _vault.GetValue(VaultConstants.PINSource, VaultConstants.PINSources.DEFAULT); }
            set { _vault.AddOrUpdateValue(VaultConstants.PINSource, value); }
        }

        public string UserName
        {
            get { return _vault.GetValue(VaultConstants.UserName); }
            set { _vault.AddOrUpdateValue(VaultConstants.UserName, value); }
        }

        public int UserId
        {
            // Integers are stored as strings via IntegerToGlobalString and parsed back here. A
            // missing entry passes an empty string to the parser.
            get { return iTimeKeepUtils.IntegerFromGlobalString(_vault.GetValue(VaultConstants.UserId)); }
            set { _vault.AddOrUpdateValue(VaultConstants.UserId, iTimeKeepUtils.IntegerToGlobalString(value)); }
        }

        public int SubscriptionId
        {
            get { return iTimeKeepUtils.IntegerFromGlobalString(_vault.GetValue(VaultConstants.SubscriptionId)); }
            set { _vault.AddOrUpdateValue(VaultConstants.SubscriptionId, iTimeKeepUtils.IntegerToGlobalString(value)); }
        }

        public string DeviceId
        {
            // Throws while the vault is closed, because DeviceId is a PIN-level entry.
            get { return _vault.GetValue(VaultConstants.DeviceId); }
            set { _vault.AddOrUpdateValue(VaultConstants.DeviceId, value); }
        }

        public string AuthenticationToken
        {
            get { return _vault.GetValue(VaultConstants.AuthenticationToken); }
            set { _vault.AddOrUpdateValue(VaultConstants.AuthenticationToken, value); }
        }

        public string SignInAuthority
        {
            get { return _vault.GetValue(VaultConstants.SignInAuthority); }
            set { _vault.AddOrUpdateValue(VaultConstants.SignInAuthority, value); }
        }

        public List<CertificateInformation> ValidSslCertificates { get; private set; }

        public string Password { get; set; }

        public string DefaultPin
        {
            get
            {
                return _vault.DefaultPIN;
            }
        }

        public string Region
        {
            get { return _vault.GetValue(VaultConstants.Region); }
            set { _vault.AddOrUpdateValue(VaultConstants.Region, value); }
        }

        public string Serialize()
        {
            return _vault.Serialize();
        }

        public bool Deserialize(string serializedData)
        {
            // Returns false for blank or unparseable data, and the vault is left with no entries.
            return _vault.Deserialize(serializedData);
        }

        public void OpenVault(string pin)
        {
            // Call this after Deserialize, because the keys are derived from the salt stored among
            // the entries.
            _vault.OpenVault(pin);
        }

        public void ChangePin(string newPin)
        {
            _vault.ChangePIN(newPin);
        }

        public bool IsVaultOpened()
        {
            return _vault.IsVaultOpened();
        }

        public bool UserVerificationExpired()
        {
            return _vault.UserVerificationExpired();
        }

        public void Reset()
        {
            _vault.Reset();
        }

        public bool AppearsCorrupted()
        {
            return _vault.AppearsCorrupted();
        }

        public void AutoCloseVaultOn(DateTime utcClosingTime)
        {
            _vault.AutoCloseVaultOn(utcClosingTime);
        }

        public string GetKey_PIN()
        {
            return _vault.GetKey_PIN();
        }

        public bool IsPinValid(string pin)
        {
            return _vault.IsPinValid(pin);
        }
    }
}
