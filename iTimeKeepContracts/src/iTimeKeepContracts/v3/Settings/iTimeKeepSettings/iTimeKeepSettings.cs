/*
 * Gathers the string constants that name iTimeKeep settings, entry statuses, error codes, backend
 * identifiers, modules and licence scopes, with one class for each concern. Most classes hold only
 * constants. SelectionPropertyMappingWithIndex is a small mutable pair, and
 * iTimeKeepModules.Modules and LicenseScope also expose static lists built from their own
 * constants. The prefixes vary (ITK_, ITK., iTK. and none), and some values differ from their
 * constant names, so each value must be used exactly as written here. Several class names also
 * appear in the AlvatiaConnectSettings namespace, so importing both namespaces needs qualified
 * names.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3.Settings.iTimeKeepSettings
{
    /// <summary>
    /// Setting names whose string value, not the C# name, is what matters; several differ, e.g.
    /// iTimeKeep_RealTimeIntegration holds "ITK_RealTimeIntegration" and iTimeKeep_ManualImport
    /// holds "ITK.ManualImport". Not the same class as AlvatiaConnectSettings.WellKnownProperties
    /// or V1Legacy.WellKnownProperties.
    /// </summary>
    public class WellKnownProperties
    {
        /// <summary>
        /// Its value uses the iTK.AlvatiaConnect. prefix, unlike the ITK_ and ITK. keys that
        /// follow.
        /// </summary>
        public const string ReadOnlyModeEnabled = "iTK.AlvatiaConnect.ReadOnlyModeEnabled";

        public const string ITK_DaysToGetEntriesFor = "ITK_DaysToGetEntriesFor";

        public const string ITK_GetEntriesForFutureDays = "ITK_GetEntriesForFutureDays";

        public const string ITK_MatterSearchSort = "ITK_MatterSearchSort";

        public const string ITK_BaseURL_REST = "ITK_BaseURL_REST";

        public const string iTimeKeep_RealTimeIntegration = "ITK_RealTimeIntegration";

        public const string iTimeKeep_ManualImport = "ITK.ManualImport";

        /// <summary>
        /// One of five base-URL keys, together with ITK_BaseURL_REST above and the three SOAP keys
        /// below, split by REST or SOAP and by current or V1Legacy; of the five, only
        /// CORE_BaseURL_SOAP lacks the ITK prefix.
        /// </summary>
        public const string ITK_BaseURL_REST_V1Legacy = "ITK_BaseURL_REST_V1Legacy";

        public const string CORE_BaseURL_SOAP = "CORE_BaseURL_SOAP";

        public const string ITK_BaseURL_SOAP = "ITK_BaseURL_SOAP";

        public const string ITK_BaseURL_SOAP_V1Legacy = "ITK_BaseURL_SOAP_V1Legacy";

        /// <summary>
        /// Uses a dot after ITK, while the keys above it use an underscore, so the two styles
        /// cannot be swapped.
        /// </summary>
        public const string ITK_Use_Local_Storage = "ITK.UseLocalStorage";
        

        public const string ITK_HoldEntriesIfDatedAfter = "ITK.HoldEntriesIfDatedAfter";

        public const string ITK_EnableEnvironmentSelection = "ITK.EnableEnvironmentSelection";
        
        public const string ITK_AllowUserToCreateDraftEntries = "ITK.AllowUserToCreateDraftEntries";

        public const string ITK_DefaultNewEntriesToDraft = "ITK.DefaultNewEntriesToDraft";

        public const string ITK_ForceDraftValidation = "ITK.ForceDraftValidation";

        public const string ITK_ResetRecommendedWorkflowSettings = "ITK.ResetRecommendedWorkflowSettings";

        public const string ITK_SlideShowTutorialCompleted = "ITK.SlideShowTutorialCompleted.September2018";

        public const string ITK_DefaultToToday = "ITK.DefaultToToday";
        
        public const string ITK_DefaultToLastUsedMatter = "ITK.DefaultToLastUsedMatter";

        /// <summary>
        /// The value repeats the prefix as "ITK.ITK_", and it must be kept that way to match the
        /// stored key.
        /// </summary>
        public const string ITK_UserVerificationTimeoutInSeconds = "ITK.ITK_UserVerificationTimeoutInSeconds";

        /// <summary>
        /// Same doubled "ITK.ITK_" prefix as the timeout key above.
        /// </summary>
        public const string ITK_RequireDeviceRegistration = "ITK.ITK_RequireDeviceRegistration";

        public const string ITK_SupportPhone = "ITK.SupportPhone";

        public const string ITK_TutorialVideoURL = "ITK.TutorialVideoURL";

        public const string ITK_DisableTelemetry = "ITK.DisableTelemetry";

        public const string ITK_EnableInAppNotifications = "ITK.EnableInAppNotifications";

        public const string ITK_EnableInAppFeed = "ITK.EnableInAppFeed";

        public const string ITK_FormatCulture = "ITK.FormatCulture";

        public const string ITK_MaxPushPendingTimeEntries = "ITK.MaxPushPendingTimeEntries";

        public const string ITK_EngagementEnabled = "ITK.EngagementEnabled";

        public const string ITK_EnableRealTimeMessaging = "ITK.EnableRealTimeMessaging";

        public const string ITK_EnableBackgroundProcessing = "ITK.EnableBackgroundProcessing";

        public const string ITK_EnableBidirectionalLocalUserMapping = "ITK.EnableBidirectionalLocalUserMapping";

        /// <summary>
        /// Also carries the doubled "ITK.ITK_" prefix.
        /// </summary>
        public const string ITK_TimecardStatusWhenBCTimesOut = "ITK.ITK_TimecardStatusWhenBCTimesOut";

        public const string ITK_DisableSmartCodes = "ITK.DisableSmartCodes";

        public const string ITK_IssueLivestreamEvents = "ITK.IssueLivestreamEvents";

        public const string ITK_EnableTimersGrid = "ITK.EnableTimersGrid";

        public const string ITK_RemoveSubmitTicketOption = "ITK.RemoveSubmitTicketOption";

        /// <summary>
        /// Its value starts with lowercase "iTK.", as ReadOnlyModeEnabled's does, while the other
        /// keys in this class use uppercase ITK.
        /// </summary>
        public const string iTK_AllowTemplateUsage = "iTK.AllowTemplateUsage";
    }

    /// <summary>
    /// Eight status strings, each equal to its constant name, e.g. SavePending holds "SavePending".
    /// </summary>
    public class TimeEntryStatus
    {
        public const string Draft = "Draft";
        public const string Saved = "Saved";
        public const string Final = "Final";
        public const string SavePending = "SavePending";
        public const string SaveError = "SaveError";
        public const string Saving = "Saving";
        public const string Template = "Template";
        public const string Locked = "Locked";
    }

    /// <summary>
    /// Four bulk-action strings, each equal to its name; None is the text "None", not null or
    /// empty.
    /// </summary>
    public class TimeEntryBulkStatus
    {
        public const string None = "None";
        public const string Delete = "Delete";
        public const string Add = "Add";
        public const string Update = "Update";
    }

    /// <summary>
    /// Thirteen error-code strings, each equal to its constant name. GenericError here is a string
    /// constant, not the GenericError type that Response_UpdateTimeEntry holds.
    /// </summary>
    public class SaveError_UniversalErrorCodes
    {
        public const string InvalidMatter = "InvalidMatter";
        public const string MatterClosed = "MatterClosed";
        public const string InvalidUser = "InvalidUser";
        public const string InvalidWorkHours = "InvalidWorkHours";
        public const string InvalidDescription = "InvalidDescription";
        public const string InvalidWorkDate = "InvalidWorkDate";
        public const string InvalidSelection = "InvalidSelection";
        public const string MissingSelection = "MissingSelection";
        public const string NoEntriesAllowed = "NoEntriesAllowed";
        public const string InvalidTimeEntry = "InvalidTimeEntry";
        public const string TimeEntryFinal = "TimeEntryFinal";
        public const string ConcurrencyViolation = "ConcurrencyViolation";
        public const string GenericError = "GenericError";
    }

    /// <summary>
    /// A single upper-case code with an underscore, unlike the mixed-case value sets around it.
    /// </summary>
    public class ResponseStatusCodes
    {
        public const string UPDATE_FAILED = "UPDATE_FAILED";
    }

    /// <summary>
    /// Nine selection-list property names, each equal to its constant name.
    /// UseDefaultExpansionSetting, AlwaysExpand and NeverExpand are independent strings, and
    /// nothing in this class ties them together.
    /// </summary>
    public class SelectionListProperties
    {
        public const string Exclude = "Exclude";
        public const string DefaultSelectionId = "DefaultSelectionId";
        public const string ExcludeMatches = "ExcludeMatches";
        public const string QueryOverride = "QueryOverride";
        public const string UseQueryOverride = "UseQueryOverride";
        public const string AlwaysRequired = "AlwaysRequired";
        public const string UseDefaultExpansionSetting = "UseDefaultExpansionSetting";
        public const string AlwaysExpand = "AlwaysExpand";
        public const string NeverExpand = "NeverExpand";
    }

    /// <summary>
    /// Backend identifiers, all in lower case with no spaces or punctuation. Several values are
    /// shorter than their constant names, so compare against the value, not the name.
    /// </summary>
    public class WellKnowBackEnds
    {
        public const string ActionStep = "actionstep";
        public const string Syteza = "syteza";
        public const string Amicus = "amicus";
        public const string Alvatia = "alvatia";
        public const string Baseline = "baseline";
        public const string Carpe_Diem = "carpediem";
        public const string Coyote = "coyote";
        public const string DTE = "dte";
        public const string Elite_3E = "elite3e";
        public const string Elite_Enterprise = "eliteenterprise";
        public const string Elite_Web_View = "elitewebview";
        public const string Juris = "juris";
        public const string Juris_Suite = "jurissuite";
        public const string LawBase = "lawbase";
        public const string Lexis_API = "lexisapi";
        public const string LSSe64 = "lss";
        public const string Omega = "omega";
        public const string Orion = "orion";
        public const string PCLaw = "pclaw";
        public const string PerfectLaw = "perfectlaw";
        public const string PracticeManagement = "practicemanagement";
        public const string ProLaw = "prolaw";
        public const string ProLaw_12 = "prolaw12";
        public const string ProVantage = "provantage";
        public const string Saturnus = "saturnus";
        public const string Rainmaker = "rainmaker";
        public const string Rippe_Kingston = "rippe";
        public const string Tabs3 = "tabs3";
        public const string TimeMatters = "timematters";
        public const string TimeSlips = "timeslips";
        public const string Total_Office = "totaloffice";
        public const string Versys = "versys";


        /// <summary>
        /// Unlike the identifiers above, this is a prefixed ITK. setting key, so it is not itself a
        /// backend id even though it sits in this class.
        /// </summary>
        public const string AllWellKnownBackEnds = "ITK.AllWellKnownBackEnds";
    }

    /// <summary>
    /// Five property names for client and matter numbers, each equal to its constant name.
    /// </summary>
    public class ClientMatterPaddingProperties
    {
        public const string ClientMatterSeparator = "ClientMatterSeparator";
        public const string PadMatterNumbers = "PadMatterNumbers";
        public const string PadClientNumbers = "PadClientNumbers";
        public const string PadDigitsClientNumber = "PadDigitsClientNumber";
        public const string PadDigitsMatterNumber = "PadDigitsMatterNumber";
    }

    /// <summary>
    /// Mutable pair of a selection string and an integer index, both set by the constructor. They
    /// are public fields rather than properties, so either can be reassigned afterwards. Neither is
    /// checked, so null or negative values are kept as given.
    /// </summary>
    public class SelectionPropertyMappingWithIndex
    {
        public SelectionPropertyMappingWithIndex(string theSelection, int theIndex)
        {
            Selection = theSelection;
            Index = theIndex;
        }

        public string Selection;

        public int Index;
    }

    /// <summary>
    /// Ten keys numbered 0 to 9 that differ only in their trailing digit. A key for index n is the
    /// text "iTK.DefaultOverridesSelection" followed by n, e.g. 3 gives
    /// "iTK.DefaultOverridesSelection3"; there is no constant for any n above 9.
    /// </summary>
    public class SelectionPreferences
    {
        public const string DefaultOverridesSelection0 = "iTK.DefaultOverridesSelection0";
        public const string DefaultOverridesSelection1 = "iTK.DefaultOverridesSelection1";
        public const string DefaultOverridesSelection2 = "iTK.DefaultOverridesSelection2";
        public const string DefaultOverridesSelection3 = "iTK.DefaultOverridesSelection3";
        public const string DefaultOverridesSelection4 = "iTK.DefaultOverridesSelection4";
        public const string DefaultOverridesSelection5 = "iTK.DefaultOverridesSelection5";
        public const string DefaultOverridesSelection6 = "iTK.DefaultOverridesSelection6";
        public const string DefaultOverridesSelection7 = "iTK.DefaultOverridesSelection7";
        public const string DefaultOverridesSelection8 = "iTK.DefaultOverridesSelection8";
        public const string DefaultOverridesSelection9 = "iTK.DefaultOverridesSelection9";
    }

    /// <summary>
    /// One directive name, equal to its constant name.
    /// </summary>
    public class AlvatiaConnectDirectives
    {
        public const string CheckForTimeReadyToImport = "CheckForTimeReadyToImport";
    }

    /// <summary>
    /// Nests its own WellKnownProperties, a class distinct from the one above; all eight of its
    /// keys share the "iTK.V1Compatibility." prefix.
    /// </summary>
    public class V1Legacy
    {
        public class WellKnownProperties
        {
            public const string AllowAdditionalTimeEntries = "iTK.V1Compatibility.AllowAdditionalTimeEntries";
            public const string AllowFutureWorkDates = "iTK.V1Compatibility.AllowFutureWorkDates";
            public const string AllowNegativeWorkHours = "iTK.V1Compatibility.AllowNegativeWorkHours";
            public const string DescriptionMaxLength = "iTK.V1Compatibility.DescriptionMaxLength";
            /// <summary>
            /// Force10thsOfHour and Force4thsOfHour are separate keys, so nothing here stops both
            /// from being set at once.
            /// </summary>
            public const string Force10thsOfHour = "iTK.V1Compatibility.Force10thsOfHour";
            public const string Force4thsOfHour = "iTK.V1Compatibility.Force4thsOfHour";
            public const string AllowZeroWorkHours = "iTK.V1Compatibility.AllowZeroWorkHours";
            public const string AllowBulkDraftSubmit = "iTK.V1Compatibility.AllowBulkDraftSubmit";
        }
    }

    /// <summary>
    /// Eight lower-case values, each its constant name lowered, e.g. MatterNumberClientName holds
    /// "matternumberclientname". Together they cover every ordered pairing of a matter field
    /// (number or name) with a client field (number or name), in both orders.
    /// </summary>
    public class MatterSearchSortOptions
    {
        public const string MatterNumberClientName = "matternumberclientname";
        public const string ClientNameMatterNumber = "clientnamematternumber";
        public const string ClientNumberMatterName = "clientnumbermattername";
        public const string ClientNumberMatterNumber = "clientnumbermatternumber";
        public const string MatterNameClientName = "matternameclientname";
        public const string MatterNameClientNumber = "matternameclientnumber";
        public const string ClientNameMatterName = "clientnamemattername";
        public const string MatterNumberClientNumber = "matternumberclientnumber";

    }

    /// <summary>
    /// Four base keys under "iTK.CustomMessages.". Each Suffixes value begins with a dot, so it can
    /// be appended directly, e.g. PopupAfterSave plus Suffixes.Caption gives
    /// "iTK.CustomMessages.PopupAfterSave.Caption".
    /// </summary>
    public class CustomMessages
    {
        public const string WelcomeAfterFirstRun = "iTK.CustomMessages.WelcomeAfterFirstRun";
        public const string PopupAddTimecard = "iTK.CustomMessages.PopupAddTimecard";
        public const string PopupAfterSave = "iTK.CustomMessages.PopupAfterSave";
        public const string PopupAfterSaveAsDraft = "iTK.CustomMessages.PopupAfterSaveAsDraft";

        /// <summary>
        /// Unlike the keys above, this value has no "iTK.CustomMessages." prefix.
        /// </summary>
        public const string ITK_CRLF = "ITK_CRLF";

        /// <summary>
        /// Six suffixes for the base keys above; each starts with a dot, so a base key must not
        /// already end in one.
        /// </summary>
        public class Suffixes
        {
            public const string Caption = ".Caption";
            public const string Message = ".Message";
            public const string MinimumRepetitions = ".MinimumRepetitions";
            public const string CurrentRepetitions = ".CurrentRepetitions";
            public const string MaximumRepetitions = ".MaximumRepetitions";
            public const string Disabled = ".Disabled";
        }
    }

    /// <summary>
    /// AcceptedOnPrefix and PreviousAgreementTextPrefix end in a dot and act as bases for longer
    /// keys, e.g. AcceptedOnPrefix plus "x" gives "iTK.EULA.AcceptedOn.x"; the other three are
    /// complete keys. CurrentVersion's value ends in AgreementVersion, not CurrentVersion.
    /// </summary>
    public class EULA
    {
        public const string AgreementText = "iTK.EULA.AgreementText";
        public const string CurrentVersion = "iTK.EULA.AgreementVersion";
        public const string AcceptedVersion = "iTK.EULA.AcceptedVersion";
        public const string AcceptedOnPrefix = "iTK.EULA.AcceptedOn.";
        public const string PreviousAgreementTextPrefix = "iTK.EULA.AgreementText.";
    }
    /// <summary>
    /// Four keys, each "iTK.Goals." followed by the constant's own name.
    /// </summary>
    public class Goals
    {
        public const string DailyWorkHours = "iTK.Goals.DailyWorkHours";
        public const string MonthlyWorkHours = "iTK.Goals.MonthlyWorkHours";
        public const string AverageDailyWorkHours = "iTK.Goals.AverageDailyWorkHours";
        public const string AverageMonthlyWorkHours = "iTK.Goals.AverageMonthlyWorkHours";
    }

    /// <summary>
    /// Four registration method names, each equal to its constant name.
    /// </summary>
    public class DeviceRegistrationMethods
    {
        public const string Email = "Email";
        public const string Text = "Text";
        public const string Call = "Call";
        public const string Silent = "Silent";
    }

    /// <summary>
    /// Two cookie kinds, each equal to its name.
    /// </summary>
    public class CookieTypes
    {
        public const string Session = "Session";
        public const string Persistent = "Persistent";
    }

    /// <summary>
    /// Three keys under "iTK.Delegation."; the constant DelegationEnabled holds
    /// "iTK.Delegation.Enabled".
    /// </summary>
    public class Delegation
    {
        public const string DelegationEnabled = "iTK.Delegation.Enabled";

        public const string DefaultPrincipalId = "iTK.Delegation.DefaultPrincipalId";

        public const string ManageDelegationTitle = "iTK.Delegation.ManageDelegationTitle";
    }

    /// <summary>
    /// Two bare tutorial names with no key prefix.
    /// </summary>
    public class Tutorials
    {
        public const string NewUser = "NewUser";

        public const string NewAppVersion = "NewAppVersion";
    }

    /// <summary>
    /// Thrive policy keys with four nested groups, and the prefixes differ between them. The
    /// class's own keys and InstructionalVideos use "iTK.Thrive.Policy.". EmailMessages and
    /// FormattedPolicy use "iTK.Thrive.TimeEntryPolicy.". Presentation uses "iTK.TimeEntryPolicy."
    /// without Thrive. ThriveEnabled and ThriveLagDays use only "iTK.Thrive.".
    /// </summary>
    public class ThriveTimeEntryPolicy
    {
        public const string IsConfigured = "iTK.Thrive.Policy.IsConfigured";
        public const string LastWizardStepCompleted = "iTK.Thrive.Policy.LastWizardStepCompleted";

        public class InstructionalVideos
        {
            public const string BeginVideo = "iTK.Thrive.Policy.InstructionalVideos.BeginVideo";
            public const string VelocityVideo = "iTK.Thrive.Policy.InstructionalVideos.VelocityVideo";
            public const string MinMaxVideo = "iTK.Thrive.Policy.InstructionalVideos.MinMaxVideo";
            public const string GraceDaysVideo = "iTK.Thrive.Policy.InstructionalVideos.GraceDaysVideo";
            public const string PolicySummaryVideo = "iTK.Thrive.Policy.InstructionalVideos.PolicySummaryVideo";
            public const string PenaltiesAndRewardsVideo = "iTK.Thrive.Policy.InstructionalVideos.PenaltiesAndRewardsVideo";
        }

        public const string DefaultPenaltiesAndRewards_JSON = "iTK.Thrive.Policy.DefaultPenaltiesAndRewards_JSON";

        /// <summary>
        /// Four Subject and Body pairs, one pair each for Rockstar, Compliant, NotCompliant and
        /// NotUsing.
        /// </summary>
        public class EmailMessages
        {
            public const string RockstarSubject = "iTK.Thrive.TimeEntryPolicy.EmailMessages.RockstarSubject";
            public const string RockstarBody = "iTK.Thrive.TimeEntryPolicy.EmailMessages.RockstarBody";
            public const string CompliantSubject = "iTK.Thrive.TimeEntryPolicy.EmailMessages.CompliantSubject";
            public const string CompliantBody = "iTK.Thrive.TimeEntryPolicy.EmailMessages.CompliantBody";
            public const string NotCompliantSubject = "iTK.Thrive.TimeEntryPolicy.EmailMessages.NotCompliantSubject";
            public const string NotCompliantBody = "iTK.Thrive.TimeEntryPolicy.EmailMessages.NotCompliantBody";
            public const string NotUsingSubject = "iTK.Thrive.TimeEntryPolicy.EmailMessages.NotUsingSubject";
            public const string NotUsingBody = "iTK.Thrive.TimeEntryPolicy.EmailMessages.NotUsingBody";
        }

        public class FormattedPolicy
        {
            public const string Title = "iTK.Thrive.TimeEntryPolicy.FormattedPolicy.Title";
            public const string Body = "iTK.Thrive.TimeEntryPolicy.FormattedPolicy.Body";
            public const string FirmLogoJSON = "iTK.Thrive.TimeEntryPolicy.FormattedPolicy.FirmLogoJSON";
        }

        /// <summary>
        /// Its keys omit "Thrive", unlike every other group nested in this class.
        /// </summary>
        public class Presentation
        {
            public const string TitlePageFooterImagePath = "iTK.TimeEntryPolicy.Presentation.TitlePageFooterImagePath";
            public const string TitlePageBigLogoImagePath = "iTK.TimeEntryPolicy.Presentation.TitlePageBigLogoImagePath";
            public const string PageFooterImagePath = "iTK.TimeEntryPolicy.Presentation.PageFooterImagePath";
        }

        public const string PolicyCheckListURL = "iTK.Thrive.Policy.CheckListURL";
        public const string SendMonthlyReports = "iTK.Thrive.Policy.SendMonthlyReports";
        public const string LearnMoreURL = "iTK.Thrive.Policy.LearnMoreURL";
        public const string DashboardLearnMoreURL = "iTK.Thrive.Policy.DashboardLearnMoreURL";
        public const string WizardLearnMoreURL = "iTK.Thrive.Policy.WizardLearnMoreURL";
        public const string MaxNumberOfReportsToSendInOneBatch = "iTK.Thrive.Policy.MaxNumberOfReportsToSendInOneBatch";

        /// <summary>
        /// These two keys sit directly under "iTK.Thrive.", outside the Policy segment used by the
        /// keys above.
        /// </summary>
        public const string ThriveEnabled = "iTK.Thrive.Enabled";
        public const string ThriveLagDays = "iTK.Thrive.LagDays";
    }
    
    /// <summary>
    /// Four test names, each equal to its constant name.
    /// </summary>
    public class WellKnownTests
    {
        public const string BasicConnectivity = "BasicConnectivity";
        public const string SystemAvailability = "SystemAvailability";
        public const string UserMapping = "UserMapping";
        public const string ServiceRunning = "ServiceRunning";
    }
    /// <summary>
    /// LicensedModules is a prefixed key, while the nested classes hold bare module and scope
    /// names.
    /// </summary>
    public class iTimeKeepModules
    {
        public const string LicensedModules = "iTimeKeep.LicensedModules";

        public class Modules
        {
            public const string Mobile = "Mobile";
            public const string Desktop = "Desktop";
            public const string Thrive = "Thrive";
            public const string Scrubber = "Scrubber";
            public const string OCG = "OCG";
            public const string Outlook = "Outlook";
            public const string Hummingbird = "Hummingbird";
            public const string Livestream = "Livestream";

            /// <summary>
            /// Lists all eight module constants, but not in declaration order: Livestream comes
            /// before Outlook and Hummingbird. It is a public static field holding a mutable list,
            /// so any caller can reassign it or change its entries, and every later reader sees the
            /// change. A new module constant is not included here unless it is added by hand.
            /// </summary>
            public static List<string> AllModules = new List<string>() { Mobile, Desktop, Thrive, Scrubber, OCG, Livestream, Outlook, Hummingbird };
        }
        public class LicenseScope
        {
            public const string Subscription = "Subscription";
            public const string Individual = "Individual";

            /// <summary>
            /// Like AllModules, this is a shared, mutable static list, here holding the two scope
            /// names.
            /// </summary>
            public static List<string> AllScopes = new List<string>() { Subscription, Individual };
        }
    }

    /// <summary>
    /// Shares its class name with a class in the AlvatiaConnectSettings namespace whose key
    /// differs, so qualify it by namespace when both are imported.
    /// </summary>
    public class OCGConfig
    {
        /// <summary>
        /// Holds "ITK.OCG.APIKey", whereas the AlvatiaConnectSettings OCGConfig.APIKey holds
        /// "BC.OCG.APIKey".
        /// </summary>
        public const string APIKey = "ITK.OCG.APIKey";
        public const string AllowInAppValidation = "ITK.AllowOcgValidation";
        /// <summary>
        /// Equals AllowInAppValidation's value plus ".Desktop", so renaming the base key means
        /// changing both strings.
        /// </summary>
        public const string AllowInAppValidationDesktop = "ITK.AllowOcgValidation.Desktop";
    }
}
