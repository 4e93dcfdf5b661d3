/*
 * Checks client pieces without running the app: the PIN vault after a serialize and reopen, the
 * month and week date helpers, and how the connectivity service reads network state through a
 * fake.
 */
using System;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using Xunit;

namespace iTimeKeep.Tests
{
    public class ClientServicesTests
    {
        [Fact]
        public void VaultKeepsPinProtectedValuesReadableOnlyWithTheSamePin()
        {
            var vault = new SettingsVault(new Cryptography());
            vault.OpenVault("1357");
            vault.AddOrUpdateValue(VaultConstants.DeviceId, "device-42");
            vault.AddOrUpdateValue(VaultConstants.UserName, "ann@firm.example");
            var stored = vault.Serialize();
            // The plain value must not appear in the serialized text that a new vault is later
            // rebuilt from.
            Assert.DoesNotContain("device-42", stored);

            var reopened = new SettingsVault(new Cryptography());
            Assert.True(reopened.Deserialize(stored));
            // A wrong PIN is refused before the right one is tried, and the values read back
            // afterwards match.
            Assert.False(reopened.IsPinValid("2468"));
            Assert.True(reopened.IsPinValid("1357"));
            Assert.Equal("device-42", reopened.GetValue(VaultConstants.DeviceId));
            Assert.Equal("ann@firm.example", reopened.GetValue(VaultConstants.UserName));
        }

        [Fact]
        public void MonthPeriodRunsFromTheFirstToTheLastDay()
        {
            // February 2024 has 29 days, and 15:30 is expected to drop to midnight. The 17th is a
            // Saturday; with Monday as the first day, only the weekday of the result is checked.
            var month = DatePeriodHelper.GetMonth(new DateTime(2024, 2, 17, 15, 30, 0));
            Assert.Equal(new DateTime(2024, 2, 1), month.FromDate);
            Assert.Equal(new DateTime(2024, 2, 29), month.ToDate);
            Assert.Equal(DayOfWeek.Monday, DatePeriodHelper.GetFirstDayOfWeek(new DateTime(2024, 2, 17), DayOfWeek.Monday).DayOfWeek);
        }

        /// <summary>
        /// The fake's event accepts and drops handlers, so the service can see a change only by
        /// reading NetworkAccess again, as HasInternet does on each call below.
        /// </summary>
        class Network : IConnectivityEssentialsWrapperService
        {
            public ConnectivityType NetworkAccess { get; set; }
            public event EventHandler<ConnectivityTypeChangedEventArgs> ConnectivityChanged { add { } remove { } }
        }

        [Fact]
        public void InternetIsThereOnlyWithAConnection()
        {
            var network = new Network { NetworkAccess = ConnectivityType.Connection };
            var service = new ConnectivityService(null, network);
            Assert.True(service.HasInternet());
            network.NetworkAccess = ConnectivityType.NoConnection;
            Assert.False(service.HasInternet());
        }
    }
}
