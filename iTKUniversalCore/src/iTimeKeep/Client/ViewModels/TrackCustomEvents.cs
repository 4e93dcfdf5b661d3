/*
 * Extension methods on ITelemetry report user and app activity as telemetry events. Most of them
 * build one event named with nameof of the method and typed "Event", add properties from their
 * arguments or from services resolved through Factory, and hand it to TrackEvent. Renaming such a
 * method therefore renames the event it reports. FilterChanged may send nothing, TimecardChanged
 * can send a second ReleasedTimecardEdited event, and UserProfileChanged can send many. The
 * private ObjectUpdated and ChangeToPropertyType helpers walk two objects by reflection and send
 * one event per changed property. JIT and purchase statistics are attached through further
 * extension methods on the event data.
 */
using TimeKeeper.Customer.iOS.Code;
using iTimeKeep.Client.Services;
using iTK_UniversalCore;
using iTimeKeepContracts.v3;
using System.Threading.Tasks;
using iTimeKeep.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client.ViewModels
{
    public static class TrackCustomEvents
    {
        #region Account 
        public static void SupportRequested(this ITelemetry telemetry, string reason)
        {
            var data = TelemetryEventData.Create(nameof(SupportRequested), "Event");

            data.AddProperty("Reason", reason);

            telemetry.TrackEvent(data);
        }       
        #endregion

        #region Daily Goal
        /// <summary>
        /// Both goal values are sent without comparing them, so an unchanged goal is still
        /// reported, e.g. PreviousDailyGoal 8 and NewDailyGoal 8.
        /// </summary>
        public static void DailyGoalSet(this ITelemetry telemetry, decimal previousDailyGoal, decimal newDailyGoal)
        {
            var data = TelemetryEventData.Create(nameof(DailyGoalSet), "Event");

            data.AddProperty("PreviousDailyGoal", previousDailyGoal);
            data.AddProperty("NewDailyGoal", newDailyGoal);

            telemetry.TrackEvent(data);
        }
        #endregion

        #region First Launch
        public static void FirstUseOfTheDay(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(FirstUseOfTheDay), "Event");

            // The event returned by AddJITStatsToEvent is the one tracked, so the JIT statistics
            // travel with this event.
            telemetry.TrackEvent(data.AddJITStatsToEvent());
        }
        #endregion

        #region Login
        /// <summary>
        /// loginResult must be non-null, because IsError is called on it with no check. A
        /// successful login carries only Invalid = false; ErrorCode and AnonymousUser are added
        /// only when the result is an error.
        /// </summary>
        public static void Login(this ITelemetry telemetry, GenericError loginResult)
        {
            var data = TelemetryEventData.Create(nameof(Login), "Event");
            data.AddProperty("Invalid", loginResult.IsError());

            if (loginResult.IsError())
            {
                data.AddProperty("ErrorCode", loginResult.ErrorCode);

                var vault = Factory.Resolve<IVaultService>();
                // If the vault service resolves to null, the null-conditional leaves AnonymousUser
                // null instead of throwing.
                data.AddProperty("AnonymousUser", vault?.UserName);
            }

            telemetry.TrackEvent(data);
        }        
        #endregion

        #region Guest login
        /// <summary>
        /// Unlike Login, a failed guest login reports only the Invalid flag, with no error code or
        /// user name.
        /// </summary>
        public static void GuestLogin(this ITelemetry telemetry, GenericError loginResult)
        {
            var data = TelemetryEventData.Create(nameof(GuestLogin), "Event");
            data.AddProperty("Invalid", loginResult.IsError());

            telemetry.TrackEvent(data);
        }
        #endregion

        #region Sign up & Reset password 
        public static void PasswordReset(this ITelemetry telemetry, string anonymousUserName)
        {
            var data = TelemetryEventData.Create(nameof(PasswordReset), "Event");
            data.AddProperty("AnonymousUser", anonymousUserName);

            telemetry.TrackEvent(data);
        }
        #endregion

        #region Loaded
        /// <summary>
        /// Each Count call enumerates the sequence, so a lazily built source runs twice. Every
        /// item's Subscription must be non-null for the second count.
        /// </summary>
        public static void SubscriptionsLoaded(this ITelemetry telemetry, IEnumerable<SubscriptionUserProfile> subscriptionList)
        {
            var data = TelemetryEventData.Create(nameof(SubscriptionsLoaded), "Event");

            data.AddProperty("TotalRecords", subscriptionList.Count());
            data.AddProperty("TotalAvailableSubscriptions", subscriptionList.Count(s => s.Subscription.IsAvailable));

            telemetry.TrackEvent(data);
        }

        /// <summary>
        /// Service parameters left null are filled from Factory before the event is built. The work
        /// is done synchronously and an already completed task is returned, so awaiting it adds no
        /// delay.
        /// </summary>
        public static Task ApplicationLoaded(this ITelemetry telemetry, bool reportLoadTime, SubscriptionUserProfile subscription,
            IMatterService matterService = null,
            ITimeCardManager timeCardManager = null,
            IPropertyService propertyService = null)
        {
            matterService = matterService ?? Factory.Resolve<IMatterService>();
            timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            propertyService = propertyService ?? Factory.Resolve<IPropertyService>();

            var data = TelemetryEventData.Create(nameof(ApplicationLoaded), "Event");

            data.AddJITStatsToEvent();

            if (reportLoadTime)
            {
                // Load time is read from the AppLoadingTime stopwatch of the current settings at
                // the moment of this call, and only when reportLoadTime is true.
                data.AddProperty("DurationInMilliseconds", SettingsApp.Current().AppLoadingTime.ElapsedMilliseconds);
            }

            // The "dddd" format gives the full day name in the current culture, taken from local
            // time, e.g. Monday.
            data.AddProperty("Weekday", DateTime.Now.ToString("dddd"));

            telemetry.TrackEvent(data);
            // The user is identified with the subscription only after the load event has been
            // handed to TrackEvent.
            telemetry.IdentifyUser(subscription);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The caller measures the duration; this method only records it in milliseconds together
        /// with the JIT stats.
        /// </summary>
        public static void MyTimeRefreshed(this ITelemetry telemetry, long elapsedMilliseconds)
        {
            var data = TelemetryEventData.Create(nameof(MyTimeRefreshed), "Event");
            data.AddProperty("DurationInMilliseconds", elapsedMilliseconds);

            telemetry.TrackEvent(data.AddJITStatsToEvent());
        }

        public static void MoreTimeLoaded(this ITelemetry telemetry, long elapsedMilliseconds)
        {
            var data = TelemetryEventData.Create(nameof(MoreTimeLoaded), "Event");
            data.AddProperty("DurationInMilliseconds", elapsedMilliseconds);

            telemetry.TrackEvent(data.AddJITStatsToEvent());
        }
        #endregion

        #region Filter
        public static void MatterSortChanged(this ITelemetry telemetry, string newSortOrder)
        {
            var data = TelemetryEventData.Create(nameof(MatterSortChanged), "Event");

            data.AddProperty("SortOrder", newSortOrder);
            telemetry.TrackEvent(data);
        }

        /// <summary>
        /// Reads the current filter state from IFilterTimeCardsService and turns each active
        /// criterion into one text line. All the lines go into a single FilterCriteria list
        /// property.
        /// </summary>
        public static void FilterChanged(this ITelemetry telemetry)
        {
            var iVM = Factory.Resolve<IFilterTimeCardsService>();
            var data = TelemetryEventData.Create(nameof(FilterChanged), "Event");
            var filters = new List<string>();

            if (!string.IsNullOrWhiteSpace(iVM.FilterText))
            {
                filters.Add(string.Format("Text: [{0}]", iVM.FilterText));
            }

            // "ALL" means no period restriction. When it is present, no period is listed at all,
            // even if other periods appear next to it.
            if (!iVM.FilterTimePeriods.Contains("ALL"))
            {
                //only send if a time card filter is actually selected
                iVM.FilterTimePeriods.ForEach(item => filters.Add(string.Format("Period: [{0}]", item)));
            }

            if (!iVM.FilterTimeCardStatuses.Contains("ALL"))
            {
                //only send if a time card type is actually selected
                iVM.FilterTimeCardStatuses.ForEach(item => filters.Add(string.Format("Status: [{0}]", item)));
            }

            // Matter criteria are summarized as counts and an average position instead of one line
            // per matter. Total Matters counts the whole matter list from IMatterService.
            if (iVM.FilterMatters.Any())
            {
                // Track matter list size
                filters.Add($"Total Matters: [{Factory.Resolve<IMatterService>().Matters.Count()}]");

                // Track number of matters that are in the filter list
                filters.Add($"Total Matter Selected: [{iVM.FilterMatters.Count}]");

                // Track how many matters we need to go through to get to each matter in the selection.
                filters.Add($"Average Selected Matter Position: [{iVM.LatestMatterFilterAveragePosition}]");
            }

            if (iVM.OcgViolationToFilter.Any())
            {
                // Track which OCG statuses were selected.
                iVM.OcgViolationToFilter.ForEach(ocgStatus => filters.Add($"Ocg Status {ocgStatus.ToString()} selected"));
            }

            // When no criterion is active, the method returns without tracking. Example:
            // FilterText "smith", periods ["ALL"], statuses ["Draft"] and no matters or OCG values
            // give ["Text: [smith]", "Status: [Draft]"].
            if (!filters.Any())
            {
                return;
            }

            data.AddProperty("FilterCriteria", filters);
            telemetry.TrackEvent(data);
        }
        
        public static void MatterSelected(this ITelemetry telemetry, string source)
        {
            var data = TelemetryEventData.Create(nameof(MatterSelected), "Event");
            data.AddProperty("Source", source);

            telemetry.TrackEvent(data);
        }
        #endregion

        #region Search
        /// <summary>
        /// searchCriteria must be non-null because Split is called on it. Words are counted by
        /// splitting on spaces and dropping empty pieces: "  tax  memo " gives 2 and an all-space
        /// string gives 0. Tabs and line breaks are not separators.
        /// </summary>
        public static void SearchCompleted(this ITelemetry telemetry, string searchType, string searchCriteria, int totalRecords)
        {
            var data = TelemetryEventData.Create(nameof(SearchCompleted), "Event");

            var wordCount = searchCriteria.Split(" ".ToCharArray(),
                StringSplitOptions.RemoveEmptyEntries).Count();

            data.AddProperty("SearchType", searchType);
            data.AddProperty("SearchCriteria", searchCriteria);
            data.AddProperty("SearchWordCount", wordCount);
            data.AddProperty("TotalRecords", totalRecords);

            telemetry.TrackEvent(data);
        }
        #endregion                     

        #region TimeCard
        /// <summary>
        /// Only one of Deleted and Modified is ever sent. Deleted appears only as true, and
        /// Modified is reported only for a card that was not deleted, even when modified is false.
        /// </summary>
        public static void TimecardReloaded(this ITelemetry telemetry, bool deleted, bool modified)
        {
            var data = TelemetryEventData.Create(nameof(TimecardReloaded), "Event");

            // Time card was deleted on the server
            if (deleted)
            { 
                data.AddProperty("Deleted", true); 
            }
            else 
            { 
                // Time card was modified on the server
                data.AddProperty("Modified", modified);
            }

            telemetry.TrackEvent(data);
        }

        /// <summary>
        /// theEntry must be non-null. ChangeType, WorkHours and the JIT stats are added for every
        /// change type, and only Create, Update and Delete add more, so any other string yields
        /// just those three. Matching is exact and case-sensitive.
        /// </summary>
        public static void TimecardChanged(this ITelemetry telemetry, string changeType, TimeEntryModel theEntry, double editLengthInSeconds, bool createIncomplete, bool createAsTimer, decimal workHoursBeforeUpdate)
        {
            var data = TelemetryEventData.Create(nameof(TimecardChanged), "Event");

            data.AddProperty("ChangeType", changeType);
            data.AddProperty("WorkHours", theEntry.WorkHours);
            data.AddJITStatsToEvent();

            // Track specific info for Create events
            if (changeType == "Create")
            {
                // For Create, Source is added only when CreatedFrom has visible text. Incomplete
                // and TimerMode come from the caller's flags rather than the entry, and the
                // purchase stats count one new card with all its hours.
                if (!string.IsNullOrWhiteSpace(theEntry.CreatedFrom))
                {
                    data.AddProperty("Source", theEntry.CreatedFrom);
                }

                data.AddProperty("DurationInSeconds", editLengthInSeconds);
                data.AddProperty("Incomplete", createIncomplete);
                data.AddProperty("TimerMode", createAsTimer);
                data.AddPurchaseStatsToEvent(1, theEntry.WorkHours);              
            }
            else if (changeType == "Update")
            {
                // For Update, no card is added and the hours recorded are the change made by the
                // edit: 1.5 hours changed to 2.0 gives 0.5, and a reduction gives a negative
                // number.
                data.AddProperty("DurationInSeconds", editLengthInSeconds);
                data.AddProperty("Incomplete", theEntry.Status == "Draft");
                data.AddProperty("TimerMode", theEntry.IsInTimerMode);
                data.AddPurchaseStatsToEvent(0, theEntry.WorkHours - workHoursBeforeUpdate);
            }
            else if (changeType == "Delete")
            {
                // Delete counts one card removed and negates its hours, e.g. 2.0 becomes -2.0. No
                // duration or timer flag is sent.
                data.AddProperty("Incomplete", theEntry.Status == "Draft");
                data.AddPurchaseStatsToEvent(-1, -theEntry.WorkHours);
            }

            telemetry.TrackEvent(data);

            // If certain conditions are met, log that a released timecard was edited and whether or not it was OCG compliant before the edit.
            if (theEntry.Status == "FinalEditable")
            {
                // This second event is sent for any change type whose entry status is
                // FinalEditable, after the main event. It uses the ReleasedTimecardEdited name but
                // adds the ReleasedTimecardValidated property, which that event's own method does
                // not.
                var ocgStatusData = TelemetryEventData.Create(nameof(ReleasedTimecardEdited), "Event");

                ocgStatusData.AddProperty("ReleasedTimecardValidated", theEntry.TimeCardIssues.DisplayOcgViolationIndicator());

                telemetry.TrackEvent(ocgStatusData);
            }
        }

        public static void TimerNudged(this ITelemetry telemetry, int durationInMinutes)
        {
            var data = TelemetryEventData.Create(nameof(TimerNudged), "Event");
            data.AddProperty("DurationInMinutes", durationInMinutes);

            telemetry.TrackEvent(data);
        }

        /// <summary>
        /// Only the exact status "Draft" maps to Incomplete = true; any other status, null
        /// included, gives false.
        /// </summary>
        public static void TimecardViewed(this ITelemetry telemetry, string status)
        {
            var data = TelemetryEventData.Create(nameof(TimecardViewed), "Event");
            data.AddProperty("Incomplete", status == "Draft");

            telemetry.TrackEvent(data);
        }
        /// <summary>
        /// Same Incomplete rule as TimecardViewed, plus the editing duration in seconds as passed
        /// in by the caller.
        /// </summary>
        public static void TimecardNoEdits(this ITelemetry telemetry, string status, double editLengthInSeconds)
        {
            var data = TelemetryEventData.Create(nameof(TimecardNoEdits), "Event");
            data.AddProperty("DurationInSeconds", editLengthInSeconds);
            data.AddProperty("Incomplete", status == "Draft");

            telemetry.TrackEvent(data);
        }
        #endregion

        #region Delegation
        /// <summary>
        /// principalUser must be non-null. Contact_Email is filled from UserName, and the same four
        /// contact fields recur in every delegation event.
        /// </summary>
        public static void SwitchPrincipal(this ITelemetry telemetry, UserSummary principalUser)
        {
            var data = TelemetryEventData.Create(nameof(SwitchPrincipal), "Event");

            data.AddProperty("Contact_FirstName", principalUser.FirstName);
            data.AddProperty("Contact_LastName", principalUser.LastName);
            data.AddProperty("Contact_UserId", principalUser.UserId);
            data.AddProperty("Contact_Email", principalUser.UserName);

            telemetry.TrackEvent(data);
        }

        /// <summary>
        /// Carries the same contact fields as SwitchPrincipal, plus the free-text reason.
        /// </summary>
        public static void RequestDelegateAccess(this ITelemetry telemetry, UserSummary principalUser, string reason)
        {
            var data = TelemetryEventData.Create(nameof(RequestDelegateAccess), "Event");

            data.AddProperty("Contact_FirstName", principalUser.FirstName);
            data.AddProperty("Contact_LastName", principalUser.LastName);
            data.AddProperty("Reason", reason);
            data.AddProperty("Contact_UserId", principalUser.UserId);
            data.AddProperty("Contact_Email", principalUser.UserName);

            telemetry.TrackEvent(data);
        }

        /// <summary>
        /// The approve, deny and revoke events send identical fields for the delegate and differ
        /// only in their event name.
        /// </summary>
        public static void ApproveDelegateRequest(this ITelemetry telemetry, UserSummary delegateUser)
        {
            var data = TelemetryEventData.Create(nameof(ApproveDelegateRequest), "Event");

            data.AddProperty("Contact_FirstName", delegateUser.FirstName);
            data.AddProperty("Contact_LastName", delegateUser.LastName);
            data.AddProperty("Contact_UserId", delegateUser.UserId);
            data.AddProperty("Contact_Email", delegateUser.UserName);

            telemetry.TrackEvent(data);
        }

        public static void DenyDelegateRequest(this ITelemetry telemetry, UserSummary delegateUser)
        {
            var data = TelemetryEventData.Create(nameof(DenyDelegateRequest), "Event");

            data.AddProperty("Contact_FirstName", delegateUser.FirstName);
            data.AddProperty("Contact_LastName", delegateUser.LastName);
            data.AddProperty("Contact_UserId", delegateUser.UserId);
            data.AddProperty("Contact_Email", delegateUser.UserName);

            telemetry.TrackEvent(data);
        }

        public static void RevokeDelegateAccess(this ITelemetry telemetry, UserSummary delegateUser)
        {
            var data = TelemetryEventData.Create(nameof(RevokeDelegateAccess), "Event");

            data.AddProperty("Contact_FirstName", delegateUser.FirstName);
            data.AddProperty("Contact_LastName", delegateUser.LastName);
            data.AddProperty("Contact_UserId", delegateUser.UserId);
            data.AddProperty("Contact_Email", delegateUser.UserName);

            telemetry.TrackEvent(data);
        }
        #endregion

        #region Admin
        public static void DeviceRegistered(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(DeviceRegistered), "Event");

            // The device name is read from the DeviceContext resolved from Factory at call time,
            // not cached.
            data.AddProperty("DeviceName", Factory.Resolve<DeviceContext>().DeviceName);

            telemetry.TrackEvent(data);
        }

        public static void LicenseAgreementAccepted(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(LicenseAgreementAccepted), "Event");

            telemetry.TrackEvent(data);
        }
        #endregion

        #region OOBE
        public static void TutorialCompleted(this ITelemetry telemetry, string tutorialName)
        {
            var data = TelemetryEventData.Create(nameof(TutorialCompleted), "Event");
            data.AddProperty("TutorialName", tutorialName);
            
            telemetry.TrackEvent(data);
        }
        #endregion

        #region COP
        public static void CalendarLoaded(this ITelemetry telemetry)
        {
            // The calendar, missing-time and stats events carry no properties beyond their name.
            var data = TelemetryEventData.Create(nameof(CalendarLoaded), "Event");

            telemetry.TrackEvent(data);
        }
        public static void MissingTimeLoaded(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(MissingTimeLoaded), "Event");

            telemetry.TrackEvent(data);
        }
        public static void StatsLoaded(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(StatsLoaded), "Event");

            telemetry.TrackEvent(data);
        }
        #endregion

        #region Settings
        /// <summary>
        /// Sends no event of its own. ObjectUpdated sends one UserProfileItemEdited event per
        /// changed property, or none when the two profiles match.
        /// </summary>
        public static void UserProfileChanged(this ITelemetry telemetry, UserProfile original, UserProfile updated)
        {
            telemetry.ObjectUpdated(original, updated, "UserProfileItemEdited");
        }

        public static void DeepLinkExecuted(this ITelemetry telemetry, DeepLink link)
        {
            var data = TelemetryEventData.Create(nameof(DeepLinkExecuted), "Event");

            data.AddProperty("BranchLinkId", link.Id);
            data.AddProperty("BranchLinkTitle", link.Title);
            // link.Link must be non-null. OriginalString is the URI text exactly as given, not a
            // normalized form.
            data.AddProperty("DeepLinkUrl", link.Link.OriginalString);
            data.AddProperty("Referral", link.Referral);

            telemetry.TrackEvent(data);
        }

        public static void DeepLinkInvalidAttempt(this ITelemetry telemetry, DeepLink link)
        {
            // Sends the same four fields as DeepLinkExecuted under a different event name.
            var data = TelemetryEventData.Create(nameof(DeepLinkInvalidAttempt), "Event");

            data.AddProperty("BranchLinkId", link.Id);
            data.AddProperty("BranchLinkTitle", link.Title);
            data.AddProperty("DeepLinkUrl", link.Link.OriginalString);
            data.AddProperty("Referral", link.Referral);

            telemetry.TrackEvent(data);
        }

        public static void ShortcutsEditorOpened(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(ShortcutsEditorOpened), "Event");

            telemetry.TrackEvent(data);
        }

        public static void UserShortcutChanged(this ITelemetry telemetry, string action)
        {
            var data = TelemetryEventData.Create(nameof(UserShortcutChanged), "Event");
            // Uses the lowercase key "action", unlike the capitalized keys elsewhere;
            // GlobalShortcutsChanged uses the same key.
            data.AddProperty("action", action);
            
            telemetry.TrackEvent(data);
        }

        public static void GlobalShortcutsChanged(this ITelemetry telemetry, string action)
        {
            var data = TelemetryEventData.Create(nameof(GlobalShortcutsChanged), "Event");
            data.AddProperty("action", action);
            
            telemetry.TrackEvent(data);
        }
        #endregion

        #region Custom Events
        public static void SmartCodesUsed(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(SmartCodesUsed), "Event");

            telemetry.TrackEvent(data);
        }

        public static void TimecardParticipantsAdded(this ITelemetry telemetry, int participants)
        {
            var data = TelemetryEventData.Create(nameof(TimecardParticipantsAdded), "Event");
            // The count is recorded as passed in; zero or negative values are sent unchanged.
            data.AddProperty("ParticipantsAdded", participants);

            telemetry.TrackEvent(data);
        }

        public static void MultiSelectUsed(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(MultiSelectUsed), "Event");
            
            telemetry.TrackEvent(data);
        }

        public static void TempMatterCreated(this ITelemetry telemetry, string tempMatterName)
        {
            var data = TelemetryEventData.Create(nameof(TempMatterCreated), "Event");
            data.AddProperty("TempMatterName", tempMatterName);
            
            telemetry.TrackEvent(data);
        }

        public static void TempMatterSelected(this ITelemetry telemetry, Matter tempMatter)
        {
            var data = TelemetryEventData.Create(nameof(TempMatterSelected), "Event");
            // Temp matters are recorded by ClientName. The destination in TempMatterTransferred
            // uses GetMatterClientString with a hyphen separator.
            data.AddProperty("TempMatterName", tempMatter.ClientName);
            
            telemetry.TrackEvent(data);
        }

        public static void TempMatterTransferred(this ITelemetry telemetry, Matter tempMatter, Matter destinationMatter)
        {
            var data = TelemetryEventData.Create(nameof(TempMatterTransferred), "Event");
            data.AddProperty("TempMatterName", tempMatter.ClientName);
            data.AddProperty("DestinationMatterName", destinationMatter.GetMatterClientString("-"));
            
            telemetry.TrackEvent(data);
        }

        public static void ReleasedTimecardEdited(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(ReleasedTimecardEdited), "Event");

            telemetry.TrackEvent(data);
        }

        public static void ShortcutUsed(this ITelemetry telemetry)
        {
            var data = TelemetryEventData.Create(nameof(ShortcutUsed), "Event");

            telemetry.TrackEvent(data);
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Compares two objects property by property. It takes the public properties of original's
        /// runtime type and reads the same names from updated. Example: a property Title changed
        /// from "A" to "B" sends one event with Item Title, OldValue A and NewValue B.
        /// </summary>
        static void ObjectUpdated(this ITelemetry telemetry, object original, object updated, string eventName)
        {
            var fields = original.GetType().GetProperties();
            foreach (var p in fields)
            {
                // Both values are converted to the declared property type, with Nullable
                // unwrapped, so boxed values of the same type compare by value.
                var oldVal = ChangeToPropertyType(original.GetPropValue(p.Name), p.PropertyType);
                var newVal = ChangeToPropertyType(updated.GetPropValue(p.Name), p.PropertyType);

                // A nested class-type property whose namespace does not contain "System" is walked
                // recursively under the same event name, but only when both sides are non-null.
                // Strings and other System types skip this and are compared directly. A nested
                // object set or cleared falls through and is reported once, with one side null.
                if (p.PropertyType.IsClass && !p.PropertyType.Namespace.Contains("System") && oldVal != null && newVal != null)
                {
                    telemetry.ObjectUpdated(oldVal, newVal, eventName);
                    continue;
                }
                // Static Equals treats two nulls as equal and otherwise calls the old value's
                // Equals, so an unchanged null property sends nothing.
                if (Equals(oldVal, newVal))
                {
                    continue; // no change was made, don't record change
                }

                var data = TelemetryEventData.Create(eventName, "Event");

                data.AddProperty("Item", p.Name);
                data.AddProperty("OldValue", oldVal?.ToString());
                data.AddProperty("NewValue", newVal?.ToString());

                telemetry.TrackEvent(data);
            }
        } 

        /// <summary>
        /// Returns null for null input. Otherwise Convert.ChangeType targets the underlying type of
        /// a nullable property, e.g. int for int?. It throws InvalidCastException for a value that
        /// is neither already of that type nor IConvertible.
        /// </summary>
        private static object ChangeToPropertyType(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }

            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }
        #endregion
    }
}
