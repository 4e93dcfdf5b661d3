/*
 * Keeps a list of named string entries. Each entry is stored as plain text (PLATFORM) or encrypted
 * with one of two derived keys: an APP key from a built-in string, or a PIN key from the user's
 * PIN. Both keys use the same salt, the VaultEntropy entry, which GetEntropy creates on first
 * need. Load entries with Deserialize before OpenVault, because opening an empty vault generates a
 * fresh salt. CreateProtectedEntry picks an entry's protection from its name, and GetValue
 * reverses it using the level stored on the entry. Serialize and Deserialize move the whole list
 * to and from JSON with protected values still encrypted.
 */
namespace iTimeKeep.Client.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Splat;
    using Newtonsoft.Json;

    /// <summary>
    /// A secure vault that lets the app store and read values under a PIN.
    /// </summary>
    public class SettingsVault : IEnableLogger
    {
        #region Members

        /// <summary>
        /// Holds the PIN-derived key. An empty or whitespace value is what IsVaultOpened treats as
        /// closed.
        /// </summary>
        private string _pinKey;
        /// <summary>
        /// Caches the APP key. CloseVault and Reset clear it, and GetKey_App recomputes it on
        /// demand.
        /// </summary>
        private string _appKey;
        private readonly ICryptography _cryptoProvider;
        private DateTime _pinExpirationDate = DateTime.MinValue;
        private DateTime PINExpirationDate
        {
            get { return _pinExpirationDate; }
            set
            {
                _pinExpirationDate = value;
            }
        }
        private DateTime UserVerificationExpirationDate { get; set; }
        private List<VaultEntry> Entries = new List<VaultEntry>();

        #endregion

        /// Creates a new vault object.
        public SettingsVault(ICryptography provider = null)
        {
            _cryptoProvider = provider ?? Factory.Resolve<ICryptography>();
            Reset();
        }

        #region Public methods

        public void Reset()
        {
            // PreserveUponReset is empty, so every entry is removed, VaultEntropy included, and
            // keys derived afterwards use a new salt.
            Entries.RemoveAll(e => !VaultConstants.PreserveUponReset.Contains(e.Name));
            _pinKey = string.Empty;
            _appKey = string.Empty;
            PINExpirationDate = DateTime.MinValue;
            UserVerificationExpirationDate = DateTime.MinValue;
        }

        public bool Deserialize(string serializedData)
        {
            // Clearing first means that blank or unparseable input leaves the vault with no
            // entries rather than the previous ones.
            Entries.Clear();
            if (string.IsNullOrWhiteSpace(serializedData)) { return false; }

            try
            {
                Entries = JsonConvert.DeserializeObject<List<VaultEntry>>(serializedData);
                return true;
            }
            catch (Exception ex)
            {
                this.Log().Debug("Vault: Error deserializing data: " + ex.Message);
                this.Log().Debug("Vault: Error deserializing data: " + ex.StackTrace);
            }

            return false;
        }

        string GetEntropy()
        {
            // Reading VaultEntropy needs no key because the entry is stored at PLATFORM level. For
            // the same reason, the AddOrUpdateValue below works with the vault closed.
            var salt = GetValue(VaultConstants.VaultEntropy);
            if (!string.IsNullOrWhiteSpace(salt))
            {
                this.Log().Debug("Vault Entropy value loaded");
                return salt;
            }

            salt = iTimeKeepUtils.GUIDToString(Guid.NewGuid());
            AddOrUpdateValue(VaultConstants.VaultEntropy, salt);
            this.Log().Debug("Vault Entropy value created");
            return salt;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(Entries);
        }

        public void OpenVault(string PIN)
        {
            this.Log().Debug("Open vault");

            // Any non-empty PIN yields a key here without being checked; checking is done by
            // IsPinValid.
            _appKey = GetKey_App();
            _pinKey = CalculateKey_PIN(PIN);

            this.Log().Debug("Open Vault: keys calculated");

            // MaxValue leaves both expiry dates open-ended, so UserVerificationExpired reports
            // false until AutoCloseVaultOn is called again.
            AutoCloseVaultOn(DateTime.MaxValue);
        }

        public bool IsPinValid(string pin)
        {
            if (string.IsNullOrEmpty(pin)) { return false; }

            bool rtn = false;
            if (IsVaultOpened())
            {
                this.Log().Debug("Trying the check if PIN is valid with Open Vault");
                // With the vault open, the PIN is checked by re-deriving its key and comparing it
                // with the current key.
                rtn = _pinKey == CalculateKey_PIN(pin);
            }
            else
            {
                if (Entries.Any(x => x.Name.Equals(VaultConstants.DeviceId)))
                {
                    OpenVault(pin);
                    this.Log().Debug("Trying to decrypt an existing value with the pin entered by the user");
                    // Decrypt returns the empty default when decryption throws, so a PIN that
                    // makes decryption fail ends here as false.
                    rtn = !string.IsNullOrEmpty(GetValue(VaultConstants.DeviceId)); //DeviceId is a value tagged as PIN in VaultEntry
                }
            }

            if (!rtn)
            {
                // Clearing the keys on failure means a rejected PIN does not leave the vault open
                // under its key.
                CloseVault();
            }

            return rtn;
        }

        void CloseVault()
        {
            _pinKey = "";
            _appKey = "";
            AutoCloseVaultOn(DateTime.MaxValue);
            this.Log().Debug("Vault closed");
        }

        public void AutoCloseVaultOn(DateTime utcClosingTime)
        {
            PINExpirationDate = utcClosingTime;
            // A closing time less than 20 seconds away is pushed back 20 seconds, for the PIN date
            // only. At UtcNow 12:00:00, passing 12:00:05 gives a PIN date of 12:00:25 but a user
            // verification date of 12:00:05. The argument is compared with UtcNow, so it must be
            // in UTC.
            if ((PINExpirationDate - DateTime.UtcNow).TotalSeconds < 20)
            {
                PINExpirationDate = PINExpirationDate.AddSeconds(20);
            }

            UserVerificationExpirationDate = utcClosingTime;
        }

        public bool IsVaultOpened()
        {
            return !string.IsNullOrWhiteSpace(_pinKey);
        }

        public bool UserVerificationExpired()
        {
            // Returns true after construction or Reset, both of which set the date to MinValue.
            return UserVerificationExpirationDate <= DateTime.UtcNow;
        }

        public void AddOrUpdateValue(string name, string value)
        {
            this.Log().Debug("AddOrUpdateValue(name=" + name + ")");

            VaultEntry newEntry = CreateProtectedEntry(name, value);
            // An existing entry is updated in place and keeps its position. The new entry is built
            // first, so a VaultException from it leaves the list unchanged.
            VaultEntry currentEntry = Entries.FirstOrDefault(e => e.Name == name);

            if (currentEntry != null)
            {
                currentEntry.Protection = newEntry.Protection;
                currentEntry.Value = newEntry.Value;
            }
            else
            {
                Entries.Add(newEntry);
            }
        }

        public string GetValue(string name, string defaultValue = "")
        {
            this.Log().Debug("GetValue(name=" + name + ")");

            var selectedEntry = Entries.FirstOrDefault(e => e.Name == name);

            if (selectedEntry == null)
            {
                this.Log().Debug("No entry found in Vault for " + name + ". Returning: " + defaultValue);
                return defaultValue;
            }

            this.Log().Debug($"Entry found in Vault for {name}. Protection: {selectedEntry.Protection}");

            // Reading a PIN entry while the vault is closed throws from GetKey_PIN instead of
            // returning the default. APP entries stay readable, because GetKey_App rebuilds their
            // key without the PIN.
            if (selectedEntry.Protection == VaultEntry.ProtectionLevel.PIN)
            {
                return Decrypt(selectedEntry.Value, GetKey_PIN(), selectedEntry.Name, defaultValue);
            }
            else if (selectedEntry.Protection == VaultEntry.ProtectionLevel.APP)
            {
                return Decrypt(selectedEntry.Value, GetKey_App(), selectedEntry.Name, defaultValue);
            }
            else if (selectedEntry.Protection == VaultEntry.ProtectionLevel.PLATFORM)
            {
                return selectedEntry.Value;
            }
            else
            {
                return defaultValue;
            }
        }

        #endregion

        private VaultEntry CreateProtectedEntry(string name, string value)
        {
            this.Log().Debug("Creating protecting entry -> Name:" + name);

            var newEntry = new VaultEntry() { Name = name };

            // The PIN and PLATFORM case groups list the same names as VaultConstants.PIN and
            // VaultConstants.PLATFORM, and any other name gets APP protection. Both encrypted
            // levels require an open vault, even though the APP key does not depend on the PIN.
            switch (name)
            {
                case VaultConstants.AuthenticationToken:
                case VaultConstants.DeviceId:
                case VaultConstants.ValidSSLCertificates:
                    if (IsVaultOpened())
                    {
                        newEntry.Protection = VaultEntry.ProtectionLevel.PIN;
                        newEntry.Value = Encrypt(value, GetKey_PIN(), name);
                    }
                    else { throw new VaultException("Trying to create a PIN protected for " + name + " without open the vault"); }
                    break;

                case VaultConstants.PINSource:
                case VaultConstants.VaultEntropy:
                case VaultConstants.HaveRequestedRemoteNotifications:
                    newEntry.Protection = VaultEntry.ProtectionLevel.PLATFORM;
                    newEntry.Value = value;
                    break;

                default:
                    if (IsVaultOpened())
                    {
                        newEntry.Protection = VaultEntry.ProtectionLevel.APP;
                        newEntry.Value = Encrypt(value, GetKey_App(), name);
                    }
                    else { throw new VaultException("Trying to create a APP protected for " + name + " without open the vault"); }
                    break;
            }

            return newEntry;
        }

        public string GetKey_PIN()
        {
            if (!IsVaultOpened())
            {
                throw new Exception("Cannot access the vault without your PIN");
            }

            return _pinKey;
        }

        private string GetKey_App(int x = 45445 /*irrelevant*/)
        {
            // The APP key is derived once and cached until CloseVault or Reset clears it.
            if (string.IsNullOrWhiteSpace(_appKey))
            {
                _appKey = CalculateKey_APP();
            }
            return _appKey;
        }

        private string CalculateKey_APP(int x = 5632 /*irrelevant*/)
        {
            string salt = GetEntropy();
            string APK = GetApK();
            int basePinIterationCycles = 20000; // an easy challenge
            // DeriveKey runs 20000 iterations here. The resulting key changes whenever the
            // VaultEntropy salt changes.
            return _cryptoProvider.DeriveKey(APK, salt, basePinIterationCycles);
        }

        private string CalculateKey_PIN(string basePIN)
        {
            // An empty key leaves IsVaultOpened false, so a blank PIN opens nothing.
            if (string.IsNullOrWhiteSpace(basePIN)) { return ""; }

            string salt = GetEntropy();
            string message = basePIN;
            int basePinIterationCycles = 30000; // a not-too-easy challenge
            // The PIN's numeric value modulo 100 is added to the iteration count. If
            // IntegerFromGlobalString yields 1234, the remainder is 34 and DeriveKey runs 30034
            // iterations.
            int pinIterationCycles = iTimeKeepUtils.IntegerFromGlobalString(basePIN) % 100; // this will make it "different" for each PIN
            return _cryptoProvider.DeriveKey(message, salt, basePinIterationCycles + pinIterationCycles);
        }

        private string GetApK(int d = 23)
        {
            return "APP_KEY_PREFIX_PLACEHOLDER" + (14 + d) + "APP_KEY_SUFFIX_PLACEHOLDER";
        }

        /// <summary>
        /// Fixed PIN that AppearsCorrupted opens the vault with; VaultService exposes it as
        /// DefaultPin.
        /// </summary>
        public string DefaultPIN { get { return "2379331"; } }

        public void ChangePIN(string newPIN)
        {
            List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

            // Values are read with the current keys, so PIN entries need the vault open or
            // GetValue throws. A value that fails to decrypt is carried over as an empty string.
            foreach (VaultEntry entry in Entries)
            {
                string name = entry.Name;
                string decryptedValue = GetValue(name);
                entries.Add(new KeyValuePair<string, string>(name, decryptedValue));
            }

            Entries.Clear();

            // The list is empty at this point, so GetEntropy creates a new VaultEntropy entry, and
            // both new keys are derived from that fresh salt.
            _pinKey = CalculateKey_PIN(newPIN);
            _appKey = CalculateKey_APP();

            // The old VaultEntropy value is skipped so it cannot overwrite the new salt the keys
            // were just derived from.
            foreach (var entry in entries.Where(e => e.Key != VaultConstants.VaultEntropy))
            {
                AddOrUpdateValue(entry.Key, entry.Value);
            }
        }

        string Encrypt(string inputString, string encryptionKey, string tag)
        {
            try
            {
                // Empty or whitespace input is stored unencrypted, exactly as given. Decrypt
                // passes such values back unchanged.
                if (string.IsNullOrWhiteSpace(inputString)) { return inputString; }
                return _cryptoProvider.Encrypt(inputString, encryptionKey);
            }
            catch (Exception ex)
            {
                this.Log().Debug("Error Encrypting [" + tag + "]: " + ex.Message);
                // Failures are rethrown as a plain exception, so a failed write surfaces from
                // AddOrUpdateValue; reads instead fall back to a default.
                throw new Exception("Error Encrypting [" + tag + "]");
            }
        }

        string Decrypt(string inputString, string encryptionKey, string tag, string defaultValue = "")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(inputString)) { return inputString; }
                return _cryptoProvider.Decrypt(inputString, encryptionKey);
            }
            catch (Exception ex)
            {
                this.Log().Debug("Error Decrypting [" + tag + "]: " + ex.Message);
                return defaultValue;
            }
        }

        public bool AppearsCorrupted()
        {
            bool forceDefaultPIN = false;

            //any exception => corrupted vault
            try
            {
                List<string> keysEncryptedWithPIN = null;
                if (IsVaultOpened())
                {
                    // With the vault open, every entry is read using the current keys.
                    keysEncryptedWithPIN = Entries.Select(e => e.Name).ToList(); //try to access encrypted values, if exception occurs the vault is corrupted
                }
                else
                {
                    string pinSource = GetValue(VaultConstants.PINSource);
                    // A missing PINSource reads as the empty default. That counts as non-default,
                    // so PIN entries are skipped below.
                    forceDefaultPIN = pinSource != VaultConstants.PINSources.DEFAULT;

                    OpenVault(DefaultPIN); //default PIN to try this out
                    // PIN entries are tried only when the PIN source is DEFAULT; with any other
                    // source they would be read with the default PIN's key.
                    keysEncryptedWithPIN = Entries.Where(e => (e.Protection != VaultEntry.ProtectionLevel.PIN) || pinSource == VaultConstants.PINSources.DEFAULT)
                                                  .Select(e => e.Name).ToList(); //try to access encrypted values, if exception occurs the vault is corrupted
                }

                foreach (string key in keysEncryptedWithPIN)
                {
                    GetValue(key);
                }
            }
            catch
            {
                return true;
            }

            // When the PIN source is not DEFAULT, the keys derived from the default PIN are
            // cleared again so the vault is not left open.
            if (forceDefaultPIN)
            {
                CloseVault();
            }

            return false;
        }
    }

    /// <summary>
    /// Thrown by CreateProtectedEntry when a PIN or APP entry is written while the vault is closed.
    /// </summary>
    public class VaultException : Exception
    {
        public VaultException(string message) : base(message)
        {
        }
    }
}
