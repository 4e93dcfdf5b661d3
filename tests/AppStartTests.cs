using System;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// The app as the start program runs it: App on the device stand-in, against the server
    /// stand-in, driven through the text screen.
    /// </summary>
    public class AppStartTests : AppJobTests
    {
        /// <summary>
        /// Each call gets a new temporary folder, so every run starts as a first launch with
        /// nothing stored.
        /// </summary>
        string Drive(params string[] commands) => Run(NewDevice(), commands);

        [Fact]
        public void StartShowsTheSignInScreenAfterTheSplash()
        {
            var screen = Drive("look");
            Assert.Contains("[SSOLoginPage]", screen);
            Assert.Contains("entry \"\" (E-mail address)", screen);
            Assert.Contains("button Sign in as guest", screen);
        }

        [Fact]
        public void PasswordSignInEndsOnMyTimeWithTheUsersEntries()
        {
            // After the failed attempt, OK dismisses the error before the retry. The PIN 1234 is
            // typed twice, once to set it and once to confirm it.
            var screen = Drive("type 1 alex.morgan@lawfirm.example", "tap Continue", "type 2 wrong", "tap Log in",
                "tap OK", "wait 5", "type 2 Timekeeper#1", "tap Log in",
                "tap 1", "tap 2", "tap 3", "tap 4", "tap 1", "tap 2", "tap 3", "tap 4", "tap OK", "wait 2", "tap NOT NOW", "wait 1", "look");
            Assert.Contains("Sign-in failed", screen);
            // Only the screen from the last look on is checked, so text printed earlier cannot
            // satisfy these asserts.
            var myTime = screen.Substring(screen.LastIndexOf("> look", StringComparison.Ordinal));
            Assert.Contains("[MyTimePage]", myTime);
            Assert.Contains("Reviewed supply agreement", myTime);
        }
    }
}
