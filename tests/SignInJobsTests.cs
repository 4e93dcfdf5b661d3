using System;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.DeviceStandIn;
using iTimeKeep.Stubs.Server;
using iTK_UniversalCore.ViewModels;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// The sign-in jobs as a user does them on the text screen, against the server stand-in. A start
    /// that must find what an earlier one stored runs the start program in a process of its own, as
    /// on a phone (the app's singletons live as long as its process); a step that stands in for the
    /// phone inside the app (the profile page's sign-out) runs the app in this process, where the step
    /// can reach it.
    /// </summary>
    public class SignInJobsTests : AppJobTests
    {
        static readonly string[] SetPin = { "tap 1", "tap 2", "tap 3", "tap 4", "tap 1", "tap 2", "tap 3", "tap 4", "tap OK" };
        static readonly string[] Pin = { "tap 1", "tap 2", "tap 3", "tap 4" };
        static readonly string[] WrongPin = { "tap 9", "tap 9", "tap 9", "tap 9" };

        /// <summary>The app in this process; a step that is a Func runs when the screen reads it and gives the command.</summary>
        string Drive(string device, params object[] steps) => Run(device, steps);

        [Fact]
        public void CompanyProviderSignInEndsOnMyTimeAfterTheLicenceAgreementIsAccepted()
        {
            // AzureAD: the provider's bearer signs in; Casey has not accepted the agreement yet.
            var azure = Start(NewDevice(), "type 1 casey.ortiz@lawfirm.example", "tap Continue", SetPin,
                "look", "tap Reject", "tap Accept", "tap NOT NOW", "look");
            Assert.Contains("[EULAPage]", azure.Substring(azure.IndexOf("> look", StringComparison.Ordinal)));
            Assert.Contains("web page: By using iTimeKeep you agree", azure);
            Assert.Contains("[MyTimePage]", Last(azure));
            Assert.Equal("3", _server.State.Subscriptions[0].Property(1004, "iTK.EULA.AcceptedVersion"));

            // Syteza Identity (B2C): the same through its own provider; Riley has accepted it.
            var b2c = Start(NewDevice(), "type 1 riley.chen@lawfirm.example", "tap Continue", SetPin, "tap NOT NOW", "look");
            Assert.Contains("[MyTimePage]", Last(b2c));
        }

        [Fact]
        public void SamlSignInTakesTheTokenTheWebPageSetsAndEndsOnMyTime()
        {
            var screen = Start(NewDevice(), "type 1 morgan.hale@lawfirm.example", "tap Continue", SetPin, "tap NOT NOW", "look");
            Assert.Contains("[MyTimePage]", Last(screen));
        }

        [Fact]
        public void GuestSignInEndsOnMyTimeInDemoMode()
        {
            var screen = Start(NewDevice(), "tap Sign in as guest", "tap NOT NOW", "look");
            Assert.Contains("Drafted engagement letter", Last(screen));
        }

        [Fact]
        public void ForgotPasswordAsksForTheAddressThenShowsTheServersAnswer()
        {
            // Continue without an address is refused and can then be tapped again; the page starts with the address given.
            var screen = Start(NewDevice(), "tap Continue", "tap OK", "type 1 alex.morgan@lawfirm.example", "tap Continue", "tap Forgot password?",
                "type 1", "tap Reset My Password", "tap OK", "type 1 jordan.price@harborlegal.example", "tap Reset My Password", "look");
            Assert.Contains("Please enter your email address and try again.", screen);
            Assert.Contains("entry \"alex.morgan@lawfirm.example\"", Last(screen, "tap Forgot password?"));
            Assert.Contains("Please enter your email address to proceed.", screen);
            Assert.Contains("a link has been sent to your email address", Last(screen));
            Assert.Contains("password reset mail sent to jordan.price@harborlegal.example", ServerLog);
        }

        [Fact]
        public void UserWithTwoSubscriptionsPicksOneAndThreeWrongCodesRestartTheDeviceActivation()
        {
            string[] signIn = { "type 1 jordan.price@harborlegal.example", "tap Continue", "type 2 Timekeeper#2", "tap Log in", "look",
                "tap Morgan & Lee LLP" };
            string[] wrongCode = { "type 1 000000", "tap Continue", "tap OK" };
            Func<string> mailedCode = () => // the second code asked for (after the restart), once the server has mailed it
            {
                for (var i = 0; i < 600 && _server.State.PendingRegistrations.Values.Count(r => r.UserId == 1003) < 2; i++) System.Threading.Thread.Sleep(100);
                return "type 1 " + _server.State.PendingRegistrations.Values.Last(r => r.UserId == 1003).VerificationCode;
            };
            var screen = Start(NewDevice(), signIn, SetPin, "tap Continue", wrongCode, wrongCode, wrongCode, "look",
                signIn, SetPin, "tap Continue", mailedCode, "tap Continue", "tap NOT NOW", "look");
            Assert.Contains("row: Harbor Legal", screen);
            Assert.Contains("The verification code is not correct.", screen);
            Assert.Contains("> look\n== Sign in [SSOLoginPage]", screen.Substring(screen.LastIndexOf("The verification code is not correct.", StringComparison.Ordinal)));
            Assert.Contains("[MyTimePage]", Last(screen));
        }

        [Fact]
        public void AppLocksInTheBackgroundAsksForThePinOnReturnAndAtTheNextStartAndFiveWrongPinsSignOut()
        {
            _server.State.Subscriptions[0].SetProperty(1001, "ITK.ITK_UserVerificationTimeoutInSeconds", "0");
            var device = NewDevice();
            var first = Start(device, "type 1 alex.morgan@lawfirm.example", "tap Continue", "type 2 Timekeeper#1", "tap Log in", SetPin,
                "tap NOT NOW", "sleep", "look", "resume", "look", Pin, "look");
            Assert.Contains("== (untitled) [ProtectivePage]", first);
            Assert.Contains("== User Verification [UserPINPage]", first.Substring(first.IndexOf("> resume", StringComparison.Ordinal)));
            Assert.Contains("Reviewed supply agreement", Last(first));

            var second = Start(device, "look", WrongPin, WrongPin, WrongPin, WrongPin, WrongPin, "look");
            Assert.StartsWith("== User Verification [UserPINPage]", second);
            Assert.Contains("You have exceeded the maximum number of verification attempts.", Last(second));
            Assert.Contains("[SSOLoginPage]", Last(second));

            Assert.StartsWith("== Sign in [SSOLoginPage]", Start(device, "look"));
        }

        [Fact]
        public void SignOutFromTheProfileClearsTheDeviceSoTheNextStartAsksAgain()
        {
            var device = NewDevice();
            Func<string> signOut = () =>
            {
                DevicePlatform.Ui.Invoke(() => new UserProfileViewModel().SignOutCommand.Execute(null));
                return "look";
            };
            var screen = Drive(device, "type 1 alex.morgan@lawfirm.example", "tap Continue", "type 2 Timekeeper#1", "tap Log in", SetPin,
                "tap NOT NOW", signOut, "tap YES", "look");
            Assert.Contains("This will clear your account information from the device.", screen);
            Assert.Contains("[SSOLoginPage]", Last(screen));

            Assert.StartsWith("== Sign in [SSOLoginPage]", Start(device, "look"));
        }

        [Fact]
        public void LicenceAgreementIsPendingUntilTheCurrentVersionIsAcceptedExceptInDemoMode()
        {
            var eula = new EulaService { CurrentVersion = "V3", AcceptedVersion = "" };
            Assert.True(eula.PendingAcceptance());
            eula.AcceptedVersion = "v3";
            Assert.False(eula.PendingAcceptance());
            eula.AcceptedVersion = "v2";
            SettingsApp.Current().InDemoMode = true;
            try { Assert.False(eula.PendingAcceptance()); }
            finally { SettingsApp.Current().InDemoMode = false; }
            Assert.True(eula.PendingAcceptance());
        }

        [Fact]
        public void VaultAsksForThePinAgainOnceTheSleepTimeoutPassesAndAWrongPinClosesIt()
        {
            var vault = new SettingsVault(new Cryptography());
            vault.OpenVault("1234");
            vault.AddOrUpdateValue(VaultConstants.DeviceId, "device-7");
            Assert.False(vault.UserVerificationExpired());
            vault.AutoCloseVaultOn(DateTime.UtcNow); // what a sleep with a timeout of 0 seconds sets
            Assert.True(vault.UserVerificationExpired());
            Assert.False(vault.IsPinValid("9999"));
            Assert.False(vault.IsVaultOpened());
            Assert.True(vault.IsPinValid("1234"));
            Assert.Equal("device-7", vault.GetValue(VaultConstants.DeviceId));
        }
    }
}
