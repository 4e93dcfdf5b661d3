/*
 * Runs whole user journeys from the menu on the text screen against the test server. Each test
 * checks both the screens and the server's stored state: properties, users, delegations,
 * shortcuts, matters and time entries. Each journey starts on a new device folder. SignedIn
 * returns only the output of the test's own commands, while Start and Run return everything. Firm
 * is subscription 501, where most checks read their state. Two tests redirect side effects through
 * process-wide hooks, an environment variable for the picked photo and PhoneLog.Write for phone
 * actions, and put them back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTimeKeep.PhoneStandIn;
using iTimeKeep.Stubs.Server;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// Settings, profile, delegation, shortcuts, temporary matters and support, run from the start
    /// on the text screen against the server stand-in, as a user reaches them through the menu.
    /// </summary>
    public class ProfileJobsTests : AppJobTests
    {
        /// <summary>
        /// First throws if subscription 501 is missing, which fails the test early.
        /// </summary>
        StandInSubscription Firm => _server.State.Subscriptions.First(s => s.SubscriptionId == 501);

        /// <summary>Signs in on a new device (the app in this process) and runs the commands; returns the screen from the first of them.</summary>
        string SignedIn(string user, string password, params string[] commands)
        {
            var signIn = SignInAs(user, password);
            var screen = Run(NewDevice(), signIn.Concat(commands));
            // Each command is echoed after "\n> ". Searching signIn.Length + 1 times skips the
            // prompts of the sign-in commands and lands on the first test command's. With 4
            // sign-in commands, the loop runs for i = 0 to 4, and the fifth match is the one kept.
            var at = -1;
            for (var i = 0; i <= signIn.Length; i++)
                at = screen.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            return screen.Substring(at);
        }

        [Fact]
        public void SettingsThemeIsKeptAcrossStartsOneOfThemOffline()
        {
            // The same device folder is used by all three starts, so stored settings and the PIN
            // carry over between them.
            var device = NewDevice();
            // The new PIN is entered as 1234 and confirmed as 4321, so the mismatch message must
            // appear.
            var first = Start(device, SignInAs("alex.morgan@lawfirm.example", "Timekeeper#1").Concat(new[] { "menu", "tap Settings", "tap Theme", "tap DAWN",
                "tap Debug Information", "back", "tap Change PIN", "tap 1", "tap 2", "tap 3", "tap 4", "tap 4", "tap 3", "tap 2", "tap 1" }).ToArray());
            Assert.Contains("row: Theme | DAWN", first);
            Assert.Contains("row: UserName | alex.morgan@lawfirm.example", first);
            Assert.Contains("PINs did not match", first);
            // The chosen theme is stored on the server as a property of user 1001, not only on the
            // device.
            Assert.Equal("DAWN", Firm.Property(1001, "Applications.UserTheme.ColorTheme"));

            // The second start asks only for the PIN before welcoming the user back.
            var second = Start(device, "wait 2", "tap 1", "tap 2", "tap 3", "tap 4", "tap OK", "menu", "tap Settings", "look");
            Assert.Contains("Welcome back\nRecord your time as you work", second);
            Assert.Contains("row: Theme | DAWN", Last(second, "look"));

            // Offline after the PIN: the app's offline notice, then the sign-in page (not the splash's Loading for good).
            var offline = Start(device, "wait 2", "network off", "tap 1", "tap 2", "tap 3", "tap 4", "look");
            Assert.Matches(@"\[SSOLoginPage\][^>]*No Connection", Last(offline));
        }

        [Fact]
        public void ProfileFieldAndAvatarReachTheServer()
        {
            // A unique file name keeps parallel or repeated runs from sharing the picked photo.
            var photo = Path.Combine(Path.GetTempPath(), "itk-photo-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            // The environment variable points the gallery picker at this file.
            Environment.SetEnvironmentVariable("ITK_PICK_PHOTO", photo);
            try
            {
                var screen = SignedIn("alex.morgan@lawfirm.example", "Timekeeper#1", "menu", "tap Alex Morgan", "tap Location", "tap London", "back",
                    "menu", "tap Alex Morgan", "tap Change Avatar", "tap Camera", "tap OK", "tap Change Avatar", "tap Gallery", "tap Done", "look");
                Assert.Contains("No camera available.", screen);
                Assert.Contains("button Location: London", Last(screen, "look"));
                var alex = _server.State.FindUser(1001);
                Assert.Equal("London", alex.Location.LocationName);
                Assert.NotEmpty(alex.AvatarImage);
                // After the upload, the avatar URL property is expected to be an https address.
                Assert.StartsWith("https://", Firm.Property(1001, "ITK.Avatar.URL"));
            }
            finally
            {
                // The variable is cleared in finally so a later picker in this process does not
                // pick this file.
                Environment.SetEnvironmentVariable("ITK_PICK_PHOTO", null);
            }
        }

        [Fact]
        public void ProfileLocksInTheBackgroundAfterAnAvatarChangeIsCancelled()
        {
            // Sleeping after the cancelled avatar change is expected to lock the profile behind
            // the protective page.
            var screen = SignedIn("alex.morgan@lawfirm.example", "Timekeeper#1", "menu", "tap Alex Morgan", "tap Change Avatar", "tap Cancel", "sleep", "look");
            Assert.Contains("[ProtectivePage]", Last(screen, "look"));
        }

        [Fact]
        public void AssistantApprovedAndRemovedInMyAssistants_RemovedDelegateMustAskAgain()
        {
            // A pending, unapproved request from user 1003 to user 1001, with a reason that the
            // list shows.
            Firm.Delegations.Add(new StandInDelegation { PrincipalUserId = 1001, DelegateUserId = 1003, RequestTime = "2026-01-05T09:00:00.000", RequestReason = "Covering for Sam" });
            // The principal approves the pending request with YES, then removes the existing
            // assistant with the second YES.
            var principal = SignedIn("alex.morgan@lawfirm.example", "Timekeeper#1", "tap Ask Me Later", "tap NOT NOW", "menu", "tap My Assistants",
                "tap Jordan", "tap YES", "look", "tap Sam", "tap YES", "look");
            Assert.Contains("row: Jordan Price | Covering for Sam", principal);
            var approved = Last(principal, "look\n");
            Assert.Contains("row: Jordan Price | jordan.price@harborlegal.example", approved);
            Assert.DoesNotContain("Sam Lee", approved);
            // Before the removal, the removed assistant was still listed with their address.
            Assert.Contains("row: Sam Lee | sam.lee@lawfirm.example", principal.Substring(0, principal.IndexOf("> tap Sam", StringComparison.Ordinal)));
            Assert.True(Firm.Delegations.Single(d => d.DelegateUserId == 1003).Approved);

            // Sam no longer works for Alex: the start asks him to pick a timekeeper, and he has to ask again.
            var delegate_ = SignedIn("sam.lee@lawfirm.example", "Delegate#1", "look", "tap Add Timekeeper", "type 1 nobody", "tap 1", "type 1 alex", "tap 1", "tap Alex", "tap YES", "look");
            var start = delegate_.Substring(0, delegate_.IndexOf("> tap Add Timekeeper", StringComparison.Ordinal));
            Assert.Contains("[MyTimekeepersPage]", start);
            Assert.Contains("You don't have any timekeepers setup yet", start);
            Assert.Contains("No timekeepers found", delegate_);
            var pending = Last(delegate_, "look");
            Assert.Contains("Pending Approval", pending);
            Assert.Contains("row: Alex Morgan", pending);
            // The new request from user 1002 is expected to stay unapproved until the principal
            // acts on it.
            Assert.False(Firm.Delegations.Single(d => d.DelegateUserId == 1002).Approved);
        }

        [Fact]
        public void SubscriptionChangedInTheProfileEndsOnMyTimeInTheNewSubscription()
        {
            string[] signIn = { "type 1 jordan.price@harborlegal.example", "tap Continue", "type 2 Timekeeper#2", "tap Log in", "tap Harbor Legal", "tap NOT NOW" };
            var screen = Run(NewDevice(), new object[] { signIn, "menu", "tap Jordan Price", "tap Subscription", "tap Morgan & Lee LLP",
                SignIn.Skip(4).ToArray(), "look", "menu", "tap Jordan Price", "look" }); // Morgan & Lee asks for a PIN; the password is not asked again
            Assert.Contains("[MyTimePage]", Look(screen, 2));
            Assert.Contains("Lease review for the firm", Look(screen, 2));
            Assert.Contains("Subscription: Morgan & Lee LLP", Look(screen));
        }

        [Fact]
        public void TimekeeperSwitchedFromTheMenuEndsOnMyTimeForTheNewTimekeeper()
        {
            // An approved delegation from principal 1009 to user 1002 lets that user switch to
            // this timekeeper.
            Firm.Delegations.Add(new StandInDelegation { PrincipalUserId = 1009, DelegateUserId = 1002, Approved = true });
            var screen = SignedIn("sam.lee@lawfirm.example", "Delegate#1", "menu", "tap Alex Morgan", "tap Demo User", "tap 1", "tap 2", "tap 3", "tap 4", "tap NOT NOW", "look", "menu");
            Assert.Contains("[MyTimePage]", Look(screen));
            // The earlier timekeeper's entry must be gone from the new My Time list.
            Assert.DoesNotContain("Title search", Look(screen));
            Assert.Contains("Drafted engagement letter", Look(screen));
            Assert.Contains("tap: Demo User", Last(screen, "menu"));
        }

        [Fact]
        public void ShortcutsTypedInADescriptionExpandAndAreSaved()
        {
            // The first Add Shortcut is tapped with both fields empty to get the error. Two
            // shortcuts are then added, and an entry description is typed using both of them.
            var screen = SignedIn("alex.morgan@lawfirm.example", "Timekeeper#1", "menu", "tap My Shortcuts", "tap Add Shortcut", "tap OK",
                "type 1 mtg", "type 2 meeting with the client", "tap Add Shortcut", "type 1 rvw", "type 2 reviewed", "tap Add Shortcut", "back",
                "tap 6", "type Write rvw re mtg", "tap Save");
            Assert.Contains("Enter both the shortcut and the text it stands for", screen);
            Assert.Contains("row: mtg | meeting with the client", screen);
            Assert.Contains("editor \"reviewed re meeting with the client\"", Last(screen, "type Write"));
            // The expanded text, not the typed shorthand, is saved on the server.
            Assert.Contains(Firm.TimeEntries, t => t.WorkDescription == "reviewed re meeting with the client");
            Assert.Contains(Firm.Shortcuts[1001], s => s.Anchor == "mtg" && s.ExpandedText == "meeting with the client");
        }

        [Fact]
        public void TemporaryMatterIsCreatedRenamedAndDeleted()
        {
            // The second name differs from the first only in case and is rejected. The kept matter
            // is then renamed, transferred and deleted.
            var screen = SignedIn("alex.morgan@lawfirm.example", "Timekeeper#1", "menu", "tap Temporary Matters", "tap New Temporary Matter", "type 1 Smith estate", "tap Save",
                "tap New Temporary Matter", "type 1 smith ESTATE", "tap Save", "tap OK", "back", "tap Smith", "type 1 Smith estate 2", "tap Save",
                "tap Transfer", "tap General Advice", "tap OK", "tap Delete", "look");
            Assert.Contains("The temporary matter smith ESTATE already exists", screen);
            Assert.Contains("row: Smith estate 2 | Transfer | Delete", screen);
            Assert.Contains("Smith estate 2 is not in use", screen);
            Assert.Contains("(no rows)", Last(screen, "look"));
            // Deleting leaves no temporary matter on the server.
            Assert.DoesNotContain(Firm.Matters, m => m.Temporary);
        }

        [Fact]
        public void SupportOpensTheVideoCallsAndSendsATicket()
        {
            var phone = new List<string>();
            var phoneWrite = PhoneLog.Write;
            // PhoneLog.Write is saved and replaced, so phone actions are captured in the list and
            // restored in finally.
            PhoneLog.Write = phone.Add;
            try
            {
                // Send is tapped first with no description to get the error, then again after
                // typing the problem.
                var screen = SignedIn("alex.morgan@lawfirm.example", "Timekeeper#1", "menu", "tap Support", "tap Watch Tutorial Video", "tap Call", "tap Open Ticket",
                    "tap Send", "tap OK", "type 1 The timer does not stop", "tap Send", "tap OK");
                Assert.Contains("Describe the problem before sending the ticket", screen);
                Assert.Contains("Your support ticket number is", screen);
                Assert.Contains(phone, l => l.StartsWith("[phone] open URL https://"));
                Assert.Contains("[phone] no phone line; would call 1-555-010-0100", phone);
                // The ticket text is expected in the server log together with the user's address.
                Assert.Contains(ServerLog, l => l.Contains("alex.morgan@lawfirm.example: The timer does not stop"));
            }
            finally
            {
                PhoneLog.Write = phoneWrite;
            }
        }
    }
}
