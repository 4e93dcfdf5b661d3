using System;

namespace iTimeKeep.Client
{
    /// <summary>
    /// Central catalogue of string keys; values are matched as exact text by settings, messaging,
    /// telemetry and server properties, so changing a value breaks every stored or remote reference
    /// to it.
    /// </summary>
    public static class Keys
    {
        /// <summary>
        /// The values of these constants are the stored keys themselves; renaming a constant is
        /// harmless, changing its string orphans previously saved values.
        /// </summary>
        public const string VAULT_NAME = "VAULT";                   // This property stores the Biometric Vault Name
        public const string SERVER_LOCATION_ID = "SERVER_LOCATION_ID";  // This property stores the SubscriptionId.
        public const string ITK_LatestKnownSubscriptionRESTURL = "ITK_LatestKnownSubscriptionRESTURL"; // This property stores the last used URL.
        public const string LAST_USED_DATE = "LAST_USED_DATE";      // This property stores the last date when a survey was shown randomly to the user.
        /// <summary>
        /// The theme key holds one of the theme name values declared below; a saved value that
        /// matches none of them is not one of the declared themes.
        /// </summary>
        public const string THEME = "Theme";                        // the theme the user has selected.
        public const string SytezaTheme = "SYTEZA";
        public const string AlvatiaTheme = "ALVATIA";
        public const string DawnTheme = "DAWN";
        public const string AquaTheme = "AQUA";

        /// <summary>
        /// Plain strings rather than an enum, so callers compare by text and any new hint must be
        /// matched wherever these are switched on.
        /// </summary>
        public class PeriodDataTypeHints
        {
            public const string Day = "Day";                        // It indicates the type of data selected and charted is Day.
            public const string Week = "Week";                      // It indicates the type of data selected and charted is Week.
            public const string Month = "Month";                    // It indicates the type of data selected and charted is Month.
            public const string Custom = "Custom";                  // It indicates the type of data selected and charted is Custom.
            public const string Loading = "Loading";                // It indicates the type of data selected and charted is Loading.
        }

        /// <summary>
        /// Defaults in these nested classes are mutable static fields, not constants, so assigning
        /// one at runtime changes the default for every later reader in the process.
        /// </summary>
        public static class TimeFormats
        {
            /// <summary>
            /// Represents Decimal Time format.
            /// </summary>
            public const string Decimal = "DECIMAL";

            /// <summary>
            /// Represents HH:MM Time format.
            /// </summary>
            public const string HHMM = "HOURSMINUTES";

            /// <summary>
            /// The property that holds the user's time format.
            /// </summary>
            public const string Hours = "ITK.Internationalization.HoursFormat";

            /// <summary>
            /// Default time format
            /// </summary>
            public static string Default = HHMM;
        }

        /// <summary>
        /// Format values are identifiers, not format patterns; passing them straight to date
        /// formatting would not give the intended layout.
        /// </summary>
        public static class DateFormat
        {
            /// <summary>
            /// Represents MM/dd/yyyy to display dates.
            /// </summary>
            public const string AmericanFormat = "MMddyyyy";

            /// <summary>
            /// Represents dd/MM/yyyy to display dates
            /// </summary>
            public const string EuropeFormat = "ddMMyyyy";

            /// <summary>
            /// Default date format.
            /// </summary>
            public static string Default = AmericanFormat;
        }

        public static class DayOfWeekFormat
        {
            /// <summary>
            /// Represents Sunday as week start day.
            /// </summary>
            public const string SundayFormat = "SUNDAY";

            /// <summary>
            /// Represents Monday as week start day.
            /// </summary>
            public const string MondayFormat = "MONDAY";

            /// <summary>
            /// Default week start day.
            /// </summary>
            public static string Default = SundayFormat;
        }

        /// <summary>
        /// Rounding option identifiers; the default is a settable static, so code should read it at
        /// use time rather than cache it.
        /// </summary>
        public static class RoundingOptions
        {
            /// <summary>
            /// Represents Always Round Up.
            /// </summary>
            public const string AlwaysRoundUp = "ALWAYSROUNDUP";

            /// <summary>
            /// Represents Nearest Rounding Unit.
            /// </summary>
            public const string NearestUnitRounding = "NEARESTUNITROUNDING";

            /// <summary>
            /// Represents Never Zero Nearest Rounding Unit.
            /// </summary>
            public const string NeverZeroNearestUnitRounding = "NEVERZERONEARESTUNITROUNDING";

            /// <summary>
            /// Represents Never Zero Always Down Rounding Unit.
            /// </summary>
            public const string NeverZeroAlwaysDownRounding = "NEVERZEROALWAYSDOWNROUNDING";

            /// <summary>
            /// Default rounding option.
            /// </summary>
            public static string Default = AlwaysRoundUp;
        }

        /// <summary>
        /// A fixed date kept as a mutable static field, so code that changes it alters it for the
        /// whole process.
        /// </summary>
        public static class ProtectedDateCalls
        {
            public static DateTime DateForBackendProtection = new DateTime(2021, 7, 7);
        }

        public static class ApplicationTypes
        {
            public const string iTimeKeep = "iTimeKeep";
        }

        public static class Biometrics
        {
            /// <summary>
            /// This property represents PIN as key identifier.
            /// </summary>
            public const string PIN = "PIN";
        }

        /// <summary>
        /// Cache entry names; two entries with the same name would share storage, so each value
        /// must stay distinct.
        /// </summary>
        public static class Cache
        {
            public const string GlobalInformation = "GlobalInformation";
            public const string MatterSuggestions = "MatterSuggestions";
            public const string TemporaryMatters = "TemporaryMatters";
            public const string GetPrincipals = "GetPrincipals";
        }

        public static class ChangeTypes
        {
            public const string Create = "Create";
            public const string Update = "Update";
            public const string Delete = "Delete";
            public const string Submit = "Submit";
        }

        /// <summary>
        /// Contains color codes used for tagging purposes
        /// </summary>
        public static class ColorCodes
        {
            public const string Turquoise = "TURQUOISE";
            public const string Ruby = "RUBY";
            public const string SteelBlue = "STEELBLUE";
            public const string Yellow = "YELLOW";
            public const string Azure = "AZURE";
            public const string RedOrange = "REDORANGE";
            public const string SeaGreen = "SEAGREEN";
            public const string Fuchia = "FUCHIA";
            public const string Green = "GREEN";
            public const string Ultramarine = "ULTRAMARINE";
            public const string Lime = "LIME";
            public const string Maroon = "MAROON";
            public const string Emerald = "EMERALD";
            public const string Orange = "ORANGE";
            public const string SkyBlue = "SKYBLUE";
        }

        /// <summary>
        /// Message keys are composed by appending a suffix below, for example the welcome key plus
        /// the caption suffix gives the key of the welcome caption.
        /// </summary>
        public static class CustomMessages
        {
            public const string WelcomeAfterFirstRun = "iTK.CustomMessages.WelcomeAfterFirstRun";
            public const string PopupAddTimecard = "iTK.CustomMessages.PopupAddTimecard";
            public const string PopupAfterSave = "iTK.CustomMessages.PopupAfterSave";
            public const string PopupAfterSaveAsDraft = "iTK.CustomMessages.PopupAfterSaveAsDraft";

            /// <summary>
            /// Marker text kept apart from the message keys and carrying no suffix of its own.
            /// </summary>
            public const string ITK_CRLF = "ITK_CRLF";

            /// <summary>
            /// Each suffix starts with a dot so that plain concatenation with a base key yields a
            /// dotted key.
            /// </summary>
            public static class Suffixes
            {
                public const string Caption = ".Caption";
                public const string Message = ".Message";
                public const string MinimumRepetitions = ".MinimumRepetitions";
                public const string CurrentRepetitions = ".CurrentRepetitions";
                public const string MaximumRepetitions = ".MaximumRepetitions";
                public const string Disabled = ".Disabled";
            }
        }

        public static class Delegation
        {
            public const string DelegationEnabled = "iTK.Delegation.Enabled";
            public const string DefaultPrincipalId = "iTK.Delegation.DefaultPrincipalId";
            public const string ManageDelegationTitle = "iTK.Delegation.ManageDelegationTitle";
        }

        public static class DeviceRegistrationMethods
        {
            public const string Email = "Email";
            public const string Text = "Text";
            public const string Call = "Call";
            public const string Silent = "Silent";
        }

        /// <summary>
        /// The two prefix keys end with a dot and are meant to have a version appended, giving one
        /// key per agreement version.
        /// </summary>
        public static class EULA
        {
            public const string AgreementText = "iTK.EULA.AgreementText";
            public const string CurrentVersion = "iTK.EULA.AgreementVersion";
            public const string AcceptedVersion = "iTK.EULA.AcceptedVersion";
            public const string AcceptedOnPrefix = "iTK.EULA.AcceptedOn.";
            public const string PreviousAgreementTextPrefix = "iTK.EULA.AgreementText.";
        }

        /// <summary>
        /// These are compared against server responses as text, so the values must match what the
        /// server sends exactly.
        /// </summary>
        public static class ErrorCodes
        {
            public const string Error = "Error"; // Generic core error no longer used
            /// <summary>
            /// This error code is a readable phrase rather than a token, so matching depends on
            /// that exact wording and casing.
            /// </summary>
            public const string SuperAssistantDisabled = "Invalid user role";
        }

        /// <summary>
        /// Labels shown to the user; unlike the codes above they are display text, not lookup keys.
        /// </summary>
        public static class ErrorLabels
        {
            public const string InsecureConnectionDetected = "Insecure Connection Detected";

            /// <summary>
            /// Only Timekeepers and Assistants are permitted within iTimekeep mobile. In other case, please use the iTimekeep web application.
            /// </summary>
            public const string SuperAssistantDisabled = "Only Timekeepers and Assistants are permitted within iTimekeep mobile. In other case, please use the iTimekeep web application.";
        }

        /// <summary>
        /// Goal setting keys share the dotted naming scheme used by the other setting groups.
        /// </summary>
        public static class Goals
        {
            public const string DailyWorkHours = "iTK.Goals.DailyWorkHours";
            public const string MonthlyWorkHours = "iTK.Goals.MonthlyWorkHours";
            public const string AverageDailyWorkHours = "iTK.Goals.AverageDailyWorkHours";
            public const string AverageMonthlyWorkHours = "iTK.Goals.AverageMonthlyWorkHours";
        }

        /// <summary>
        /// Sorting options available in matter search.
        /// </summary>
        public static class MatterSearchSortOptions
        {
            /// <summary>
            /// [MatterName - ClientName]
            /// </summary>
            public const string MatterNumberClientName = "matternameclientname";

            /// <summary>
            /// [ClientName - MatterName]
            /// </summary>
            public const string ClientNameMatterNumber = "clientnamematternumber";

            /// <summary>
            /// [ClientNumber - MatterName]
            /// </summary>
            public const string ClientNumberMatterName = "clientnumbermattername";

            /// <summary>
            /// [ClientNumber - MatterNumber]
            /// </summary>
            public const string ClientNumberMatterNumber = "clientnumbermatternumber";

            /// <summary>
            /// [MatterName - ClientName]
            /// </summary>
            public const string MatterNameClientName = "matternameclientname";

            /// <summary>
            /// [MatterName - ClientNumber]
            /// </summary>
            public const string MatterNameClientNumber = "matternameclientnumber";

            /// <summary>
            /// [Client Name - Matter Name]
            /// </summary>
            public const string ClientNameMatterName = "clientnamemattername";

            /// <summary>
            /// [Matter Number - ClientNumber]
            /// </summary>
            public const string MatterNumberClientNumber = "matternumberclientnumber";
        }

        /// <summary>
        /// Notification messages that are sent throughout the mobile application.
        /// </summary>
        public static class Messages
        {
            /// <summary>
            /// Message names are matched as exact strings between publisher and subscriber, so a
            /// value must not change on one side only.
            /// </summary>
            public const string EditTimeOrientationChanged = "EDIT_ORIENTATION_CHANGED";
            public const string EditTimeDissmised = "EDIT_DISSMISED";
            /// <summary>
            /// The value is the exact text subscribers match on, so it must stay as written here.
            /// </summary>
            public const string GoingToSleep = "GOING_TO_SLEE";

            /// <summary>
            /// Indicates to user to start recording time based on configured daily goals.
            /// </summary>
            public const string Daily_Goal_Zero_Value = "DAILY_GOAL_ZERO_VALUE";
            public const string Refresh_Entries_From_Menu = "REFRESH_ENTRIES_FROM_MENU";
            public const string Refresh_Entries = "REFRESH_ENTRIES";
            /// <summary>
            /// The constant name and its value differ; subscribers match the value, so renaming
            /// either side alone breaks delivery.
            /// </summary>
            public const string TimeEntriesRefreshRequested = "TIMEENTRY_DELETED";
            public const string Keyboard_Action = "Keyboard_Action";
            public const string NewNotificationRaised = "NotificationRaised";
            public const string TimeEntryIdChanged = "TimeEntryIdChanged";
            public const string QuickLinkInvalid = "QuickLinkInvalid";
            public const string WorkDescriptionChanged = "WorkDescriptionChangedMessage";
            public const string RefreshSmartTeamInfo = "RefreshSmartTeamInfo";
            public const string RefreshTimeCardSelected = "RefreshTimeCardSelected";
            public const string MultiSelectionModeToReleaseTimeCards = "MultiSelectionModeToReleaseTimeCards";
            public const string RefreshStatsInCalendar = "RefreshStatsInCalendar";
            public const string ConnectivityChanged = "ConnectivityChanged";
            public const string ThemeColorChanged = "ThemeColorChanged";
            public const string AvatarChanged = "AvatarChanged";
            public const string RefreshTimer = "RefreshTimer";
            public const string RefreshAllTimers = "RefreshAllTimers";
            public const string UnSelectTimer = "UnSelectTimer";
            public const string RemoveTimer = "RemoveTimer";
            public const string UpdateSortFilter = "UpdateSortFilter";

            /// <summary>
            /// Kinds of time card change carried with a change message.
            /// </summary>
            public static class TimeCardChange
            {
                public const string Save = "Save";
                public const string StartTimer = "StartTimer";
                public const string StopTimer = "StopTimer";
                public const string EndTimer = "EndTimer";
            }
        }

        /// <summary>
        /// Keys used to read configuration for in-app validation; the desktop variant is a separate
        /// key, not a suffix of the first.
        /// </summary>
        public static class OCGConfig
        {
            /// <summary>
            ///Represents API Key id required to call api/integration/ocgvalidation. 
            /// </summary>
            public const string APIKey = "ITK.OCG.APIKey";

            public const string AllowInAppValidation = "ITK.AllowOcgValidation";

            public const string AllowInAppValidationDesktop = "ITK.AllowOcgValidation.Desktop";

        }

        /// <summary>
        /// Represents Permission types used for validation API requests
        /// </summary>
        public static class PermissionTypes
        {
            /// <summary>
            /// Represents Administer permission
            /// </summary>
            public const string Administer = "Administer";

            /// <summary>
            /// Represents Access permission
            /// </summary>
            public const string Access = "Access";

            /// <summary>
            /// Represents BCService permission
            /// </summary>
            public const string BCService = "BCService";

            /// <summary>
            /// Represents Impersonate permission
            /// </summary>
            public const string Impersonate = "Impersonate";

            /// <summary>
            /// Represents Users permission
            /// </summary>
            public const string Users = "Users";

            /// <summary>
            /// Represents Billing permission
            /// </summary>
            public const string Billing = "Billing";

            /// <summary>
            /// Represents Operations permission
            /// </summary>
            public const string Operations = "Operations";

            /// <summary>
            /// Represents TimeEntryPolicy permission
            /// </summary>
            public const string TimeEntryPolicy = "TimeEntryPolicy";

            /// <summary>
            /// Represents Delegate permission
            /// </summary>
            public const string Delegate = "Delegate";

            /// <summary>
            /// Represents Timekeeper permission
            /// </summary>
            public const string Timekeeper = "Timekeeper";

            /// <summary>
            /// Represents Floater permission
            /// </summary>
            public const string Floater = "Floater";

            /// <summary>
            /// Represents Service permission
            /// </summary>
            public const string Service = "Service";

            /// <summary>
            /// Represents All
            /// </summary>
            public const string All = "All";

            /// <summary>
            /// Represents Deny permission
            /// </summary>
            public const string Deny = "Deny";

            /// <summary>
            /// Lower-case with an underscore, unlike the other permission names, and matched
            /// exactly as written.
            /// </summary>
            public const string ocg_access = "ocg_access";
        }

        /// <summary>
        /// Contains platform names to limit hot_update distributions
        /// </summary>
        public static class Platforms
        {
            /// <summary>
            /// Represents if the client platform is Android
            /// </summary>
            public const string Android = "Android";

            /// <summary>
            /// Represents if the client platform is iOS
            /// </summary>
            public const string iOS = "iOS";
        }

        /// <summary>
        /// Types of properties that are supported for retrieval from the Core API.
        /// </summary>
        public static class Properties
        {
            /// <summary>
            /// Property names are sent to and read from the server exactly as written; the mixed
            /// prefixes and casing are part of the key.
            /// </summary>
            public const string MatterSearchSort = "ITK_MatterSearchSort";
            public const string DefaultNewEntriesToDraft = "ITK.DefaultNewEntriesToDraft";
            public const string AllowUserToCreateDraftEntries = "ITK.AllowUserToCreateDraftEntries";
            public const string ForceDraftValidation = "ITK.ForceDraftValidation";
            /// <summary>
            /// The key embeds a fixed label, so choosing a new label produces a new key and past
            /// completions no longer count.
            /// </summary>
            public const string SlideShowTutorialCompleted = "ITK.SlideShowTutorialCompleted.September2018";
            public const string DefaultToToday = "ITK.DefaultToToday";
            public const string DefaultToLastUsedMatter = "ITK.DefaultToLastUsedMatter";
            public const string EnableEnvironmentSelection = "ITK.EnableEnvironmentSelection";
            /// <summary>
            /// The value is read as a number of seconds, as the constant name states.
            /// </summary>
            public const string UserVerificationTimeoutInSeconds = "ITK.ITK_UserVerificationTimeoutInSeconds";
            public const string SupportPhone = "ITK.SupportPhone";
            public const string TutorialVideoURL = "ITK.TutorialVideoURL";
            public const string EnableInAppFeed = "ITK.EnableInAppFeed";
            public const string DisableSmartCodes = "ITK.DisableSmartCodes";
            public const string EnableRealTimeMessaging = "ITK.EnableRealTimeMessaging";
            public const string TimecardRecommenderEnabled = "TimecardRecommender.Enabled";
            public const string ForceTimerSubmission = "ITK.ForceTimerSubmission";
            public const string UnassignedMatter = "ITK.ITKUnassignedMatter";
            public const string RequireDeviceRegistration = "ITK.ITK_RequireDeviceRegistration";
            public const string EnableInAppNotifications = "ITK.EnableInAppNotifications";
            public const string DaysToGetEntriesFor = "ITK_DaysToGetEntriesFor";
            public const string GetEntriesForFutureDays = "ITK_GetEntriesForFutureDays";
            public const string DisableTelemetry = "ITK.DisableTelemetry";
            public const string BaseUrlRest = "ITK_BaseURL_REST";
            public const string LatestVersion = "LatestVersion";
            public const string MyShortcutsSectionEnabled = "MyShortcuts.UseITKShortcuts";
            public const string UseTimeAndBillingShortcuts = "MyShortcuts.UseTimeAndBillingShortcuts";
            public const string AllowSmartTeamCreation = "SmartTeams.AllowSmartTeamCreation";
            public const string AllowSelectTimeCardsToRelease = "iTK.AllowReleaseTimeById";
            public const string AllowTemporaryMatters = "TemporaryMatters.AllowTempMatters";
            public const string AllowTimeScoreInformation = "Timescore.DisplayTimescore";
            public const string DisplayReleasedUnreleasedTime = "ITK.DisplayReleasedCount";
            public const string AllowReleaseEditTimeCardsToBeDeleted = "ITK.ReleaseEdit.AllowDelete";
            public const string TimeFormat = "ITK.Internationalization.HoursFormat";
            public const string DateFormat = "ITK.Internationalization.DateFormat";
            public const string DayOfWeekFormat = "ITK.Internationalization.CalendarStartDay";
            public const string RoundOption = "ITK.RoundingSettings.RoundingOption";
            public const string Theme = "Applications.UserTheme.ColorTheme";
            public const string AvatarUrl = "ITK.Avatar.URL";
            public const string TimerTemplateOrder = "ITK.TimerTemplateOrder";
            public const string EnabledTimers = "ITK.EnableTimersGrid";
            public const string AppTrackingPermissionDenied = "Itk.AppTrackingPermissionDenied";
            public const string DefaultOverridesSelectionX = "iTK.DefaultOverridesSelectionX";
            public const string RemoveSubmitTicketOption = "ITK.RemoveSubmitTicketOption";
            public const string OcgBaseUrl = "ITK.OCG.BaseURL";
            public const string StartAndEndTime = "ITK.DisplayStartEndTime.Enabled";

        }

        /// <summary>
        /// Status codes compared as text against a server response.
        /// </summary>
        public static class ResponseStatusCodes
        {
            public const string OK = "OK"; // Operation completed OK but no data available
            public const string BAD_LOGIN = "BAD_LOGIN";
            public const string NOT_AUTHORIZED = "NOT_AUTHORIZED";
            public const string READ_ONLY = "READ_ONLY";
            public const string FAILED = "FAILED";
            public const string NO_BC = "NO_BC";  //BillingConnect source config is missing
            public const string RESYNC = "RESYNC"; // Configuration/Data out of sync
            public const string NO_BACKEND = "NO_BACKEND"; // Could not connect to main backend service
            public const string NO_USER_MAP = "NO_USER_MAP"; // Could not map user to backend system credentials
            public const string UPDATE_FAILED = "UPDATE_FAILED"; // Data could not be validated, updated or deleted (see logs)
            public const string NOT_SUPPORTED_BC = "NOT_SUPPORTED_BC";

        }

        /// <summary>
        /// Keys for a subscription restriction check: whether it applies, what resource to fetch
        /// and what content to expect.
        /// </summary>
        public static class RestrictedSubscription
        {
            public const string IsRestricted = "Core.RestrictedSubscription.IsRestricted";
            public const string ResourceType = "Core.RestrictedSubscription.ResourceType";
            public const string ResourceURL = "Core.RestrictedSubscription.ResourceURL";
            public const string ExpectedContent = "Core.RestrictedSubscription.ExpectedContent";
        }

        /// <summary>
        /// The first value contains an ampersand, so anywhere it goes into a URL or markup it has
        /// to be escaped.
        /// </summary>
        public static class ShortCutTypes
        {
            public const string TAndB = "T&B";
            public const string User = "User";
        }

        /// <summary>
        /// Types of subscriptions that are supported.
        /// </summary>
        public static class Subscriptions
        {
            /// <summary>
            /// Subscription type names are matched by exact text.
            /// </summary>
            public const string Legacy = "Legacy"; // this was the SuperUserGuid before the support for multiple timekeepers
        }

        /// <summary>
        /// Standard names of Events and Commands used in Segment.com events and commands analysis
        /// </summary>
        public static class Telemetry
        {
            /// <summary>
            /// The provider key uses the dotted setting scheme, while the next entry is a bare word
            /// used within that provider's settings.
            /// </summary>
            public const string Segment = "iTK.Telemetry.Providers.Segment";

            public const string Enabled = "Enabled";

            /// <summary>
            /// Event names are recorded as-is in telemetry; renaming one starts a new series and
            /// splits its history.
            /// </summary>
            public static class EventNames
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
                public const string TimerNudged = "TimerNudged";
                public const string TimecardViewed = "TimecardViewed";
                public const string TimecardNoEdits = "TimecardNoEdits"; // In edit/release mode, a Timecard has been selected for editing but no edits are done.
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
                public const string SupportRequested = "SupportRequested";
                public const string DailyGoalSet = "DailyGoalSet";
                public const string CalendarLoaded = "CalendarLoaded";
                public const string MissingTimeLoaded = "MissingTimeLoaded";
                public const string StatsLoaded = "StatsLoaded";
                public const string UserProfileItemEdited = "UserProfileItemEdited";
                public const string DeepLinkExecuted = "DeepLinkExecuted";
                public const string DeepLinkInvalidAttempt = "DeepLinkInvalidAttempt";
                public const string ShortcutsEditorOpened = "ShortcutsEditorOpened";
                public const string UserShortcutChanged = "UserShortcutChanged";
                public const string GlobalShortcutsChanged = "GlobalShortcutsChanged";
                public const string SmartCodesUsed = "SmartCodesUsed";
                public const string TimecardParticipantsAdded = "TimecardParticipantsAdded";
                public const string MultiSelectUsed = "MultiSelectUsed";
                public const string TempMatterCreated = "TempMatterCreated";
                public const string TempMatterSelected = "TempMatterSelected";
                public const string TempMatterTransferred = "TempMatterTransferred";
                public const string ReleasedTimecardEdited = "ReleasedTimecardEdited";
                public const string ShortcutUsed = "ShortcutUsed";
            }

            /// <summary>
            /// Several constants share one value, for example the support reason and the general
            /// reason both send the property named Reason, so they collide if set on one event.
            /// </summary>
            public static class EventProperties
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
                public const string IsSuperAssistant = "IsSuperAssistant";
                public const string Phone = "Phone";
                public const string Title = "Title";
                public const string PracticeArea = "PracticeArea";
                public const string LocationName = "LocationName";
                public const string Title_External = "Title_External";
                public const string PracticeArea_External = "PracticeArea_External";
                public const string Initials = "Initials";
                public const string WorkHours = "WorkHours";
                public const string SortOrder = "SortOrder";
                public const string DurationInMinutes = "DurationInMinutes";
                public const string DurationInSeconds = "DurationInSeconds";
                public const string DurationInMilliseconds = "DurationInMilliseconds";
                public const string Weekday = "Weekday";
                public const string Source = "Source"; // Unassigned, Status Bar, MyTime, Fab, Floater
                public const string Incomplete = "Incomplete";
                public const string TimerMode = "TimerMode";
                public const string Deleted = "Deleted"; // A Timer has been deleted
                public const string Modified = "Modified"; // A Timer has been Modified/Validated successfully
                public const string Invalid = "Invalid"; // A Timer has been Modified/Validated successfully but errors where returned.
                public const string ErrorCode = "ErrorCode";
                public const string ErrorLabel = "ErrorLabel";
                public const string SearchType = "SearchType";
                public const string SearchCriteria = "SearchCriteria";
                public const string SearchWordCount = "SearchWordCount"; // Words count this new feature
                public const string FilterCriteria = "FilterCriteria";
                public const string TotalRecords = "TotalRecords";
                public const string AnonymousUser = "AnonymousUser";
                public const string TotalAvailableSubscriptions = "TotalAvailableSubscriptions";
                public const string Reason = "Reason";
                public const string TutorialName = "TutorialName";
                public const string ChangeType = "ChangeType";
                public const string LTV_Timecards = "LTV_Timecards";
                public const string LTV_Hours = "LTV_Hours";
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
                public const string App_TimecardsLoaded = "App_TimecardsLoaded";
                public const string App_MattersLoaded = "App_MattersLoaded";
                public const string App_PeriodDaysLoaded = "App_PeriodDaysLoaded";
                public const string Contact_FirstName = "Contact_FirstName";
                public const string Contact_LastName = "Contact_LastName";
                public const string Contact_UserId = "Contact_UserId";
                public const string Contact_Email = "Contact_Email";
                /// <summary>
                /// The same text as the general reason property; setting both on one event leaves a
                /// single property.
                /// </summary>
                public const string SupportRequested_Reason = "Reason";
                /// <summary>
                /// The same text as the general milliseconds duration property.
                /// </summary>
                public const string MissingTimeLoaded_DurationInMilliseconds = "DurationInMilliseconds";
                public const string MissingTimeLoaded_DailyGoal = "DailyGoal";
                public const string DailyGoalSet_PreviousDailyGoal = "PreviousDailyGoal";
                public const string DailyGoalSet_NewDailyGoal = "NewDailyGoal";
                public const string Item = "Item";
                public const string OldValue = "OldValue";
                public const string NewValue = "NewValue";
                public const string IsThriveTimekeeper = "IsThriveTimekeeper";
                public const string TempMatterName = "TempMatterName";
                public const string DestinationMatterName = "DestinationMatterName";
                public const string TempMattersEnabled = "TempMattersEnabled";
                public const string NumberTempMatters = "NumberTempMatters";
                public const string NumberTempMatterTimeCards = "NumberTempMatterTimecards";
                public const string EditableReleasedEnabled = "EditableReleasedEnabled";
                public const string ReleasedTimecardValidated = "ReleasedTimecardValidated";
                public const string GlobalShortCutsEnabled = "GlobalShortCutsEnabled";
                public const string MultiSelectEnabled = "MultiSelectEnabled";

                /// <summary>
                /// Values describing where a time card was created from.
                /// </summary>
                public static class CreatedFrom
                {
                    public const string MyTimeItemDuplicated = "MyTimeItemDuplicated";
                    public const string Calendar = "Calendar";
                    public const string MissingTime = "MissingTime";
                    public const string MyTimeItemEdited = "MyTimeItemEdited";
                    public const string SaveAndAddNew = "SaveAndAddNew";
                    public const string TimerTemplate = "TimerTemplate";
                }

                /// <summary>
                /// Property names attached when a deep link is opened.
                /// </summary>
                public static class DeepLinkingProperties
                {
                    public const string BranchLinkId = "BranchLinkId";  // for Branch.io, the link Id
                    public const string BranchLinkTitle = "BranchLinkTitle";    // for Branch.io, the actuall title or subject defined when link was created.
                    public const string DeepLinkUrl = "DeepLinkUrl";    // the actual URL sent to the user and that was eventually clicked.
                    public const string Referral = "Referral";  // If sent by another user from the iTimeKeep Team, his username for attribution of link.
                }

                public static class MyShortcutsProperties
                {
                    public const string action = "action";
                }

                public static class ParticipantsProperties
                {
                    public const string ParticipantsAdded = "ParticipantsAdded";
                }
            }

            /// <summary>
            /// Every telemetry item recorded in segment always has a type, we in this class list the types we currently support.
            /// </summary>
            public static class EventTypes
            {
                /// <summary>
                /// Events usually constitute things that have happened already like a running process like login, or something already happened like a login attempt failed.
                /// </summary>
                public const string Event = "Event";

                /// <summary>
                /// Command should have a certain expectation of a command happening and therefore the event to follow related to the command. i.e. if LoginRequested happens, one would expect that a LoginSucceeded or LoginFailed to follow almost immediately after.
                /// </summary>
                public const string Command = "Command";
            }

            /// <summary>
            /// Every telemetry item recorded in segment always have a page name, we in this class list the pages that we will be supporting to track.
            /// </summary>
            public static class PageNames
            {
                public const string ClientStats = "ClientStats";
                public const string EditTime = "EditTime";
                public const string FluidTimeEntry = "FluidTimeEntry";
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
                /// <summary>
                /// Built with nameof, so renaming this constant also changes the telemetry page
                /// name it sends.
                /// </summary>
                public const string MyTeams = nameof(MyTeams);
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
                public const string TimerHistory = "TimerHistory";
                public const string Timers = "Timers";
            }

            /// <summary>
            /// This static class published the current types of search we're supporting for telemetry.
            /// </summary>
            public static class SearchTypes
            {
                /// <summary>
                /// Search kinds reported with search telemetry.
                /// </summary>
                public const string Matter = "Matter";
                public const string Timekeeper = "Timekeeper";
            }
        }

        /// <summary>
        /// These are fields being discussed by iTimeKeep team and Legacy in regards to which fields should be read only values as per Legacy business logic.
        /// </summary>
        public static class TimeEntryReadOnlyFields
        {
            /// <summary>
            /// Field names are lower-case and matched as exact text; the matter entry uses the id
            /// field name rather than the constant's name.
            /// </summary>
            public const string Matter = "matterid";
            public const string WorkDate = "workdate";
            public const string WorkHours = "workhours";
            public const string WorkDescription = "workdescription";
            /// <summary>
            /// The selection fields are numbered 0 through 9; a tenth field would need its own
            /// constant.
            /// </summary>
            public const string SelectionId0 = "selectionid0";
            public const string SelectionId1 = "selectionid1";
            public const string SelectionId2 = "selectionid2";
            public const string SelectionId3 = "selectionid3";
            public const string SelectionId4 = "selectionid4";
            public const string SelectionId5 = "selectionid5";
            public const string SelectionId6 = "selectionid6";
            public const string SelectionId7 = "selectionid7";
            public const string SelectionId8 = "selectionid8";
            public const string SelectionId9 = "selectionid9";
        }

        /// <summary>
        /// Represents states in which TimeEntry or TimeCard can be.  This is similar to TimerMode.cs for Timers, but for TimeEntries.
        /// </summary>
        public static class TimeEntryStatus
        {
            /// <summary>
            /// The TimeEntry has not yet have a valid MatterId or WorkDate set, which are the minimal required entries to allow an entry to be saved / finalized.
            /// This mode technically do not exist on ITK, but for the purpose of tracking its status we are defining it.
            /// </summary>
            public const string Draft = nameof(Draft);

            /// <summary>
            /// This represents the TimeEntry is saved as a draft or a real entry for a date and for a matter.
            /// </summary>
            public const string Saved = nameof(Saved);

            /// <summary>
            /// This represents the TimeEntry which is finalized and ready for processing on the PMS, it can never be edited afterwards unless iTimeKeep recalls before processing.
            /// </summary>
            public const string Final = nameof(Final);

            /// <summary>
            /// When finalizing a TimeEntry this identifies a TimeEntry hasn't been processed by iTimeKeep servers and therefore no information of it exist on iTimeKeep servers, only locally on the device.
            /// </summary>
            public const string SavePending = nameof(SavePending);

            /// <summary>
            /// When finalizing a TimeEntry and the operation failed on the servers, we keep the timecard on the device with the SaveError status.  We keep the timecard locally on the device.
            /// </summary>
            public const string SaveError = nameof(SaveError);

            /// <summary>
            /// When a TimeEntry has been sent to servers and is still being processed, locally it will keep this status just to prevent multiple requests or add extra validations as to the actions a user can make.
            /// </summary>
            public const string Saving = nameof(Saving);

            /// <summary>
            /// On PMS such as Legacy, a timecard can be set as finalised, modifiable or locked.  When a timecard is marked as modifiable the timer is considered as Finalized Editable.
            /// </summary>
            public const string FinalEditable = nameof(FinalEditable);

            /// <summary>
            /// Templates are Timecards displayed in iTimeKeep Timers section, they are used to start new timer session or run timers to create final timecards.
            /// </summary>
            public const string Template = nameof(Template);
        }

        /// <summary>
        /// Timer History Actions, Types of actions that a user can execute in the TimerHistory Feature.
        /// </summary>
        public static class TimerHistory
        {
            /// <summary>
            /// Here we list the various action messages that will be displayed to users in the history.
            /// </summary>
            public static class ActionMessages
            {
                /// <summary>
                /// Display text shown in history; the stop text equals the stop action value below,
                /// so the two cannot be told apart by text alone.
                /// </summary>
                public const string StartNewTimer = "start timer";
                public const string SystemStopForRunningTimer = "system stop";
                public const string StopTimer = "stop";
                public const string NudgeTimer = "nudge";
                public const string NudgeResetToZero = "reset to zero";
                public const string ResumeTimer = "resume";
                public const string RestoreTimer = "restore to history";
            }

            /// <summary>
            /// Timer History Identifiers, these are user friendly values to be displayed as history proof of what happened or what users thought about the timers performance.
            /// </summary>
            public static class Actions
            {
                /// <summary>
                /// This Action represents when the timer started.
                /// </summary>
                public const string StartTimer = "start";

                /// <summary>
                /// This Action represents when the timer has been stopped.
                /// </summary>
                public const string StopTimer = "stop";

                /// <summary>
                /// This Action represents when the timer has been overwritten with a new value a.k.a overwrite.
                /// </summary>
                public const string SetTimer = "set";
            }
        }

        /// <summary>
        /// Kept so that a setting key used by earlier clients is still recognised.
        /// </summary>
        public static class V1Legacy
        {
            /// <summary>
            /// Mobile iTimeKeep v1 used to contain some properties about allowing mobile users to bulk submit multiple draft entries, this property is created for backwards compatiblity.
            /// </summary>
            public const string AllowBulkDraftSubmit = "iTK.V1Compatibility.AllowBulkDraftSubmit";

        }
    }
}
