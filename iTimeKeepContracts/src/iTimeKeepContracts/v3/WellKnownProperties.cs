/*
 * Gathers string and integer constants, grouped into nested classes, for property keys, permission
 * names, status codes, claim types and fixed value sets. Every field is const except
 * WellKnownClaims.AllClaims, a static list built from the claim constants. C# copies const values
 * into each assembly that uses them at compile time, so changing a value here reaches other
 * assemblies only when they are rebuilt. Several groups reuse the same string; "Delegate", for
 * example, is both a realm and a permission type.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class WellKnownProperties
    {
        /// <summary>
        /// BackEndSystemId's value has a BackEnd_ prefix that its name lacks. Core_BaseURL_REST and
        /// BASEURLREST are separate keys, and Application.BaseUrlREST differs from BASEURLREST only
        /// in letter case, so an ordinal comparison treats all three as distinct.
        /// </summary>
        public const string BackEndSystemId = "BackEnd_BackEndSystemId";
        public const string Core_BaseURL_REST = "Core_BaseURL_REST";
        public const string BASEURLREST = "BASEURLREST";
        public const string ScrubFailedServiceResponses = "ScrubFailedServiceResponses";
        public const string List_Titles = "List_Titles";
        public const string List_PracticeAreas = "List_PracticeAreas";
        public const string BillingSystemVersion = "BillingSystemVersion";
        /// <summary>
        /// Unlike its neighbours, this holds a value rather than a key name. It is the text "2",
        /// which must be parsed before any numeric use.
        /// </summary>
        public const string DefaultBillingSystemVersion = "2";
        public const string LatestVersion = "LatestVersion";

        /// <summary>
        /// Each key is its constant name prefixed with "Endpoint.". Only the key names live here,
        /// not the intervals or counts themselves.
        /// </summary>
        public class EndpointProperties
        {
            public const string HeartBeatInterval = "Endpoint.HeartBeatInterval";
            public const string NetStatusInterval = "Endpoint.NetStatusInterval";
            public const string WatchdogInterval = "Endpoint.WatchdogInterval";
            public const string WatchdogSkipTicks = "Endpoint.WatchdogSkipTicks";
        }

        /// <summary>
        /// Title_External and PracticeArea_External are keys separate from Title and PracticeArea.
        /// LocalUserId holds a key name, not an id.
        /// </summary>
        public class UserProperties
        {
            public const string LocalUserId = "LocalUserId";
            public const string Phone = "Phone";
            public const string Title = "Title";
            public const string PracticeArea = "PracticeArea";
            public const string LocationName = "LocationName";
            public const string Title_External = "Title_External";
            public const string PracticeArea_External = "PracticeArea_External";
            public const string Initials = "Initials";
        }

        /// <summary>
        /// ITK_EnableMobileCache maps to the dotted key "ITK.EnableMobileCache", so the constant
        /// name and the key differ in their separator.
        /// </summary>
        public class SubscriptionProperties
        {
            public const string LocalSubscriptionId = "LocalSubscriptionId";
            public const string ITK_EnableMobileCache = "ITK.EnableMobileCache";
        }

        /// <summary>
        /// All four keys share the "Core.RestrictedSubscription." prefix, so renaming that prefix
        /// means editing each value.
        /// </summary>
        public class RestrictedSubscription
        {
            public const string IsRestricted = "Core.RestrictedSubscription.IsRestricted";
            public const string ResourceType = "Core.RestrictedSubscription.ResourceType";
            public const string ResourceURL = "Core.RestrictedSubscription.ResourceURL";
            public const string ExpectedContent = "Core.RestrictedSubscription.ExpectedContent";
        }

        /// <summary>
        /// These realm names are a different set from the lowercase Realms below.
        /// APITokenInformation.Realm is a plain string that neither set constrains.
        /// </summary>
        public class PermissionRealms
        {
            public const string User = "User";
            public const string Delegate = "Delegate";
            public const string Subscription = "Subscription";
            public const string Reseller = "Reseller";
            public const string System = "System";
        }

        /// <summary>
        /// "Delegate" also appears in PermissionRealms, so the bare string cannot tell a realm from
        /// a type. All and Deny are ordinary strings here, and this class sets no rule for how they
        /// combine with the others.
        /// </summary>
        public class PermissionTypes
        {
            public const string Administer = "Administer";
            public const string Access = "Access";
            public const string BCService = "BCService";
            public const string Impersonate = "Impersonate";
            public const string Users = "Users";
            public const string Billing = "Billing";
            public const string Operations = "Operations";
            public const string TimeEntryPolicy = "TimeEntryPolicy";
            public const string Delegate = "Delegate";
            public const string Timekeeper = "Timekeeper";
            public const string Floater = "Floater";
            public const string Service = "Service";
            public const string All = "All";
            public const string Deny = "Deny";
        }

        public class ApplicationTypes
        {
            public const string iTimeKeep = "iTimeKeep";
            public const string Livestream = "Livestream";
            public const string Scrubber = "Scrubber";
        }

        public class ApplicationPlatforms
        {
            public const string iOS = "iOS";
            public const string Android = "Android";
            public const string Desktop = "Desktop";
            public const string Windows = "Windows";
            public const string AppleWatch = "AppleWatch";
            public const string AlvatiaConnect = "AlvatiaConnect";
        }

        /// <summary>
        /// Realm values are lowercase, so an ordinal comparison against "ITK" or "TB" would not
        /// match.
        /// </summary>
        public class Realms
        {
            public const string itk = "itk";
            public const string tb = "tb";
        }

        /// <summary>
        /// Values for AlvatiaConnectDirective.DirectiveType.
        /// </summary>
        public class AlvatiaConnectDirectives
        {
            public const string RecreateServiceBusConnection = "RecreateServiceBusConnection";
            public const string RefreshApplicationSettings = "RefreshApplicationSettings";
        }

        /// <summary>
        /// Each status code's value equals its constant name in upper case, so a returned code can
        /// be compared directly with these fields.
        /// </summary>
        public class ResponseStatusCodes
        {
            public const string OK = "OK";
            public const string BAD_LOGIN = "BAD_LOGIN";
            public const string NOT_AUTHORIZED = "NOT_AUTHORIZED";
            public const string READ_ONLY = "READ_ONLY";
            public const string FAILED = "FAILED";
            public const string NO_BC = "NO_BC";
            public const string RESYNC = "RESYNC";
            public const string NO_BACKEND = "NO_BACKEND";
            public const string NO_USER_MAP = "NO_USER_MAP";
            public const string UPDATE_FAILED = "UPDATE_FAILED";
            public const string NOT_SUPPORTED_BC = "NOT_SUPPORTED_BC";
        }

        /// <summary>
        /// Levels are ints ten apart, from Global at 10 to SubscriptionUser at 50 in declared
        /// order. This class defines no rule for how the levels interact.
        /// </summary>
        public class PropertyLevels
        {
            public const int Global = 10;
            public const int Domain = 20;
            public const int User = 30;
            public const int Subscription = 40;
            public const int SubscriptionUser = 50;
        }

        /// <summary>
        /// Product codes run from 0 to 6. NotApplicable is 0, which is also an int's default, so an
        /// unset product field reads as NotApplicable.
        /// </summary>
        public class Products
        {
            /// <summary>
            /// Not applicable
            /// </summary>
            public const int NotApplicable = 0;

            /// <summary>
            /// Subscription Administration
            /// </summary>
            public const int SubscriptionAdministration = 1;

            /// <summary>
            /// iTimeKeep
            /// </summary>
            public const int iTimeKeep = 2;

            /// <summary>
            /// OCGStudio
            /// </summary>
            public const int OCG = 3;

            /// <summary>
            /// Thrive
            /// </summary>
            public const int Thrive = 4;

            /// <summary>
            /// Outlook Addin
            /// </summary>
            public const int Outlook = 5;

            /// <summary>
            /// Hummingbird
            /// </summary>
            public const int Hummingbird = 6;
        }

        /// <summary>
        /// Unlike the other nested classes, this one is static and cannot be instantiated. Every
        /// key but BaseUrlREST carries the "Application." prefix.
        /// </summary>
        public static class Application
        {
            public const string BaseUrlREST = "BaseUrlREST";
            public const string DefaultTimezone = "Application.DefaultTimezoneName";
            public const string DefaultCountryCode = "Application.DefaultCountryCode";
            public const string DefaultSubscriptionLocation = "Application.Subscription.DefaultLocation";
            public const string EBillingHubEnabled = "Application.EBillingHubEnabled";
            public const string DefaultBillingMethod = "Application.DefaultBillingMethod";
            public const string LogServiceProvider = "Application.LogServiceProvider";
            public const string AlvatiaConnectRoleName = "Application.AlvatiaConnectRoleName";
            public const string PathToMSI = "Application.PathToMSI";
            public const string PortalHomePageContent = "Application.PortalHomePageContent";
            public const string SessionLengthInMinutes = "Application.SessionLengthInMinutes";
        }

        public class TimecardFields
        {
            public const string MatterId = "MatterId";
            public const string WorkDate = "WorkDate";
            public const string WorkHours = "WorkHours";
            public const string WorkDescription = "WorkDescription";
            public const string Billable = "Billable";
        }

        public class AvailabilityLevels
        {
            public const string Available = "Available";
            public const string ReadOnlyMode = "ReadOnlyMode";
            public const string Unavailable = "Unavailable";
        }

        public class LookupKinds
        {
            public const string Title = "Title";
            public const string Location = "Location";
            public const string PracticeArea = "PracticeArea";
            public const string TimeZone = "TimeZone";
            public const string UserOperator = "UserOperator";
        }

        /// <summary>
        /// These four strings match the values listed in the comment on
        /// MessagePayload_TimecardChanged.ChangeType.
        /// </summary>
        public class ChangeTypes
        {
            public const string Create = "Create";
            public const string Update = "Update";
            public const string Delete = "Delete";
            public const string Submit = "Submit";
        }

        public class TokenSecurity
        {
            public class TokenAudiences
            {
                /// <summary>
                /// The Alvatia audience and the issuer share the same string.
                /// </summary>
                public const string Alvatia = "http://alvatia.com";
                public const string OCGStudio = "http://ocgstudio.alvatia.com";
            }

            /// <summary>
            /// The single issuer repeats the audience URL above as a separate literal, so both must
            /// be edited together to stay equal.
            /// </summary>
            public class TokenIssuers
            {
                public const string Alvatia = "http://alvatia.com";
            }

            /// <summary>
            /// The first three URIs equal System.Security.Claims.ClaimTypes.Email, GivenName and
            /// Surname. The other five share one separate schemas namespace.
            /// </summary>
            public class WellKnownClaims
            {
                public const string Email = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress";
                public const string GivenName = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/givenname";
                public const string Surname = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/surname";
                public const string TargetSubscriptionId = "http://schemas.alvatia.com/targetsubscriptionid";
                public const string TargetUserId = "http://schemas.alvatia.com/targetuserid";
                public const string DeviceId = "http://schemas.alvatia.com/deviceid";
                public const string Permissions = "http://schemas.alvatia.com/permisions";
                public const string Realm = "http://schemas.alvatia.com/realm";

                /// <summary>
                /// Initialized before first use and lists the eight claim constants in declaration
                /// order. A new claim constant is left out unless it is also added here. The field
                /// is a List rather than a read-only collection, so changes made through it are
                /// seen by every later reader.
                /// </summary>
                public static readonly List<string> AllClaims = new List<string>
                {
                    Email,
                    GivenName,
                    Surname,
                    TargetSubscriptionId,
                    TargetUserId,
                    DeviceId,
                    Permissions,
                    Realm
                };
            }

            /// <summary>
            /// Unlike the nested URL classes, these four are property keys under the
            /// "TokenSecurity." prefix, and the values they name are not stored here.
            /// LifeSpanInMinutesEnabled's key is the LifeSpanInMinutes key followed by ".Enabled".
            /// </summary>
            public const string SignKey1 = "TokenSecurity.SignKey1";
            public const string SignKey2 = "TokenSecurity.SignKey2";
            public const string LifeSpanInMinutes = "TokenSecurity.LifeSpanInMinutes";
            public const string LifeSpanInMinutesEnabled = "TokenSecurity.LifeSpanInMinutes.Enabled";
        }

        public class TimerHistoryConstants
        {
            /// <summary>
            /// Actions holds three short verbs, and ActionDetail holds finer phrases, some
            /// containing spaces. StopTimer exists in both with the same value, "stop".
            /// </summary>
            public class Actions
            {
                public const string StartTimer = "start";
                public const string StopTimer = "stop";
                public const string SetTimer = "set";
            }

            public class ActionDetail
            {
                public const string StartNewTimer = "start timer";
                public const string SystemStopForRunningTimer = "system stop";
                public const string StopTimer = "stop";
                public const string NudgeTimer = "nudge";
                public const string NudgeResetToZero = "reset to zero";
                public const string ResumeTimer = "resume";
                public const string RestoreTimer = "restore to history";
                public const string SyncFromOffline = "sync from offline";
            }
        }

        public class TemplateType
        {
            public const string Subscription = "subscription";
            public const string User = "user";
        }
    }
}
