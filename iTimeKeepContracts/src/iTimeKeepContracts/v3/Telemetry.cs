/*
 * Holds string constants for telemetry, grouped into nested classes: page names, event types,
 * event names, a settings key, event property keys, search types, and a provider key with its
 * property names. Each value is the same text as its identifier, except the provider key, which is
 * a dotted name. Callers refer to them by type, e.g. Telemetry.EventNames.Login, so a misspelled
 * name fails at compile time instead of sending an unknown string.
 */
namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// Container only. The values are const, so they are copied into callers at compile time, and
    /// any assembly that references them must be rebuilt to pick up a changed value.
    /// </summary>
    public class Telemetry
    {
        /// <summary>
        /// Screen identifiers. Some share text with constants elsewhere; Login also appears in
        /// EventNames and UserProfile matches a contract class name, so only the enclosing group
        /// tells them apart.
        /// </summary>
        public class PageNames
        {
            public const string ClientStats = "ClientStats";
            public const string EditTime = "EditTime";
            public const string EULA = "EULA";
            public const string FilterTimecards = "FilterTimecards";
            public const string ForgotPassword = "ForgotPassword";
            public const string Home = "Home";
            public const string Login = "Login";
            public const string MatterAlerts = "MatterAlerts";
            public const string MatterSearchResults = "MatterSearchResults";
            public const string MonthlyStats = "MonthlyStats";
            public const string MyStats = "MyStats";
            public const string MyTime = "MyTime";
            public const string MyTeams = "MyTeams";
            public const string SelectCode = "SelectCode";
            public const string SelectMatter = "SelectMatter";
            public const string SelectSubscription = "SelectSubscription";
            public const string SelectWorkDate = "SelectWorkDate";
            public const string SelectWorkHours = "SelectWorkHours";
            public const string Settings = "Settings";
            public const string SlideShow = "SlideShow";
            public const string Splash = "Splash";
            public const string TrainingMessage = "TrainingMessage";
            public const string WeeklyStats = "WeeklyStats";
            public const string UserVerification = "UserVerification";
            public const string DeviceRegistration = "DeviceRegistration";
            public const string SubmitSupportTicket = "SubmitSupportTicket";
            public const string PlayTutorialVideo = "PlayTutorialVideo";
            public const string Protection = "Protection";
            public const string SelectTimekeeper = "SelectTimekeeper";
            public const string AddTimekeeper = "AddTimekeeper";
            public const string MyTimekeepers = "MyTimekeepers";
            public const string MyAssistants = "MyAssistants";
            public const string UserProfile = "UserProfile";
        }

        /// <summary>
        /// Two type labels, Event and Command, each equal to its own name.
        /// </summary>
        public class EventTypes
        {
            public const string Event = "Event";
            public const string Command = "Command";
        }

        /// <summary>
        /// Event identifiers; each Received_ entry is one of the four delegate-action names above
        /// with a Received_ prefix, keeping the two sets as distinct strings.
        /// </summary>
        public class EventNames
        {
            public const string Login = "Login";
            public const string GuestLogin = "GuestLogin";
            public const string PasswordReset = "PasswordReset";
            public const string SubscriptionsLoaded = "SubscriptionsLoaded";
            public const string ApplicationLoaded = "ApplicationLoaded";
            public const string MyTimeRefreshed = "MyTimeRefreshed";
            public const string MoreTimeLoaded = "MoreTimeLoaded";
            public const string MatterSortChanged = "MatterSortChanged";
            public const string FilterChanged = "FilterChanged";
            public const string MatterSelected = "MatterSelected";
            public const string SearchCompleted = "SearchCompleted";
            public const string TimecardReloaded = "TimecardReloaded";
            public const string TimecardValidated = "TimecardValidated";
            public const string TimecardChanged = "TimecardChanged";
            public const string TimerStarted = "TimerStarted";
            public const string TimerStopped = "TimerStopped";
            public const string TimerNudged = "TimerNudged";
            public const string TimecardViewed = "TimecardViewed";
            public const string TimecardNoEdits = "TimecardNoEdits";
            public const string FirstUseOfTheDay = "FirstUseOfTheDay";
            public const string SwitchPrincipal = "SwitchPrincipal";
            public const string RequestDelegateAccess = "RequestDelegateAccess";
            public const string ApproveDelegateRequest = "ApproveDelegateRequest";
            public const string DenyDelegateRequest = "DenyDelegateRequest";
            public const string RevokeDelegateAccess = "RevokeDelegateAccess";
            public const string Received_RequestDelegateAccess = "Received_RequestDelegateAccess";
            public const string Received_ApproveDelegateRequest = "Received_ApproveDelegateRequest";
            public const string Received_DenyDelegateRequest = "Received_DenyDelegateRequest";
            public const string Received_RevokeDelegateAccess = "Received_RevokeDelegateAccess";
            public const string DeviceRegistered = "DeviceRegistered";
            public const string LicenseAgreementAccepted = "LicenseAgreementAccepted";
            public const string TutorialCompleted = "TutorialCompleted";
        }

        /// <summary>
        /// A single settings key that names a stored last-event time; it is the key, not the time
        /// itself.
        /// </summary>
        public class Settings
        {
            public const string BrazeLastEventTime = "BrazeLastEventTime";
        }

        /// <summary>
        /// Property keys for events; the first four match DeviceContext field names, and Phone,
        /// Title, PracticeArea, the _External pair, Initials and LocationName match user contract
        /// field names.
        /// </summary>
        public class EventProperties
        {
            public const string PlatformName = "PlatformName";
            public const string AppVersion = "AppVersion";
            public const string DeviceType = "DeviceType";
            public const string DeviceName = "DeviceName";

            public const string BackendSystemId = "BackendSystemId";
            public const string SubscriptionId = "SubscriptionId";
            public const string SubscriptionName = "SubscriptionName";
            public const string IsTimekeeper = "IsTimekeeper";
            public const string IsAssistant = "IsAssistant";
            public const string IsAdministrator = "IsAdministrator";
            public const string IsLicensed = "IsLicensed";
            public const string Phone = "Phone";
            public const string Title = "Title";
            public const string PracticeArea = "PracticeArea";
            public const string LocationName = "LocationName";
            public const string Title_External = "Title_External";
            public const string PracticeArea_External = "PracticeArea_External";
            public const string Initials = "Initials";
            public const string WorkHours = "WorkHours";
            public const string SortOrder = "SortOrder";
            /// <summary>
            /// The unit is in the key, so a value has to match its key: 90 seconds is 1.5 under
            /// DurationInMinutes, 90 under DurationInSeconds and 90000 under
            /// DurationInMilliseconds.
            /// </summary>
            public const string DurationInMinutes = "DurationInMinutes";
            public const string DurationInSeconds = "DurationInSeconds";
            public const string DurationInMilliseconds = "DurationInMilliseconds";
            public const string Source = "Source";
            public const string Incomplete = "Incomplete";
            public const string TimerMode = "TimerMode";
            public const string Deleted = "Deleted";
            public const string Modified = "Modified";
            public const string Invalid = "Invalid";
            /// <summary>
            /// Same names as GenericError's ErrorCode and ErrorLabel fields.
            /// </summary>
            public const string ErrorCode = "ErrorCode";
            public const string ErrorLabel = "ErrorLabel";
            public const string SearchType = "SearchType";
            public const string SearchCriteria = "SearchCriteria";
            public const string SearchWordCount = "SearchWordCount";
            public const string FilterCriteria = "FilterCriteria";
            public const string TotalRecords = "TotalRecords";
            public const string AnonymousUser = "AnonymousUser";
            public const string TotalAvailableSubscriptions = "TotalAvailableSubscriptions";
            public const string Reason = "Reason";
            public const string TutorialName = "TutorialName";
            public const string ChangeType = "ChangeType";

            // values below this point must always be passed as double
            public const string LTV_Timecards = "LTV_Timecards";
            public const string LTV_Hours = "LTV_Hours";
            /// <summary>
            /// The Today_ keys split figures into saved, incomplete, error and timer; the Older_
            /// group below repeats the incomplete, error and timer splits but has no saved entry,
            /// and timer has only a timecard count in both.
            /// </summary>
            public const string Today_Date = "Today_Date";
            public const string Today_SavedHours = "Today_SavedHours";
            public const string Today_SavedTimecards = "Today_SavedTimecards";
            public const string Today_IncompleteHours = "Today_IncompleteHours";
            public const string Today_IncompleteTimecards = "Today_IncompleteTimecards";
            public const string Today_ErrorHours = "Today_ErrorHours";
            public const string Today_ErrorTimecards = "Today_ErrorTimecards";
            public const string Today_TimerTimecards = "Today_TimerTimecards";

            public const string Older_IncompleteHours = "Older_IncompleteHours";
            public const string Older_IncompleteTimecards = "Older_IncompleteTimecards";
            public const string Older_ErrorHours = "Older_ErrorHours";
            public const string Older_ErrorTimecards = "Older_ErrorTimecards";
            public const string Older_TimerTimecards = "Older_TimerTimecards";

            /// <summary>
            /// Counts of timecards, matters and period days loaded.
            /// </summary>
            public const string App_TimecardsLoaded = "App_TimecardsLoaded";
            public const string App_MattersLoaded = "App_MattersLoaded";
            public const string App_PeriodDaysLoaded = "App_PeriodDaysLoaded";

            /// <summary>
            /// Contact_ keys for first name, last name, user id and email.
            /// </summary>
            public const string Contact_FirstName = "Contact_FirstName";
            public const string Contact_LastName = "Contact_LastName";
            public const string Contact_UserId = "Contact_UserId";
            public const string Contact_Email = "Contact_Email";
        }

        /// <summary>
        /// Two search kinds, Matter and Timekeeper, listed beside the SearchType key above.
        /// </summary>
        public class SearchTypes
        {
            public const string Matter = "Matter";
            public const string Timekeeper = "Timekeeper";
        }

        /// <summary>
        /// Provider keys: the one provider constant is a dotted, namespaced string unlike every
        /// other value here, and the nested Properties class holds its setting names, with Enabled
        /// the only one declared.
        /// </summary>
        public class Providers
        {
            public const string Segment = "iTK.Telemetry.Providers.Segment";

            public class Properties
            {
                public const string Enabled = "Enabled";
            }
        }
    }
}
