/*
 * Defines serializable data contracts that wrap service calls, all derived from the empty base
 * iTimeKeepBase. A request pairs a call context (credentials, target subscription and user, caller
 * time, trace id, calling app) with a typed payload. A response pairs a GenericError status with a
 * typed payload. The billing-system variants add string _Local identifiers beside the integer ids,
 * plus a trace level. Most constructors set strings to "" and build nested objects so a new
 * contract has few nulls; types without constructors leave every reference member null, and all
 * times and offsets stay unparsed strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#pragma warning disable 108, 114

namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// Empty base with no members; every contract here derives from it, so they all share one
    /// common type.
    /// </summary>
    public abstract class iTimeKeepBase
    {
    }

    /// <summary>
    /// Member-less payload type that can fill T in ServiceRequest&lt;T&gt; or
    /// ServiceResponse&lt;T&gt; for a call that carries no data.
    /// </summary>
    public class Empty : iTimeKeepBase
    {
    }

    /// <summary>
    /// Caller context sent with a ServiceRequest&lt;T&gt;; the constructor pre-builds Credentials,
    /// CallerUTCTime and APICaller and zeroes the ids, but APICaller's own strings stay null
    /// because APICallerInformation has no constructor.
    /// </summary>
    public class ServiceCallContext : iTimeKeepBase
    {
        public AccountCredentials Credentials { get; set; }
        public int TargetSubscriptionId { get; set; }
        public int TargetUserId { get; set; }
        public DateTimeWithTimeZone CallerUTCTime { get; set; }
        public string ServiceCallTraceId { get; set; }
        public APICallerInformation APICaller { get; set; }
        public int CallerUserId { get; set; }

        public ServiceCallContext()
        {
            Credentials = new AccountCredentials();
            TargetSubscriptionId = 0;
            TargetUserId = 0;
            CallerUTCTime = new DateTimeWithTimeZone();
            ServiceCallTraceId = "";
            APICaller = new APICallerInformation();
            CallerUserId = 0;
        }
    }

    /// <summary>
    /// Same shape as ServiceCallContext, plus a string _Local twin for each of the three integer
    /// ids and a TraceLevel; every one defaults to "" or 0.
    /// </summary>
    public class BillingSystemCallContext : iTimeKeepBase
    {
        public AccountCredentials Credentials { get; set; }
        public int TargetSubscriptionId { get; set; }
        public string TargetSubscriptionId_Local { get; set; }
        public int TargetUserId { get; set; }
        public string TargetUserId_Local { get; set; }
        public int CallerUserId { get; set; }
        public string CallerUserId_Local { get; set; }
        public DateTimeWithTimeZone CallerUTCTime { get; set; }
        public string ServiceCallTraceId { get; set; }
        public APICallerInformation APICaller { get; set; }
        public int TraceLevel { get; set; }

        public BillingSystemCallContext()
        {
            Credentials = new AccountCredentials();
            TargetSubscriptionId = 0;
            TargetSubscriptionId_Local = "";
            TargetUserId = 0;
            TargetUserId_Local = "";
            CallerUserId = 0;
            CallerUserId_Local = "";
            CallerUTCTime = new DateTimeWithTimeZone();
            ServiceCallTraceId = "";
            APICaller = new APICallerInformation();
            TraceLevel = 0;
        }
    }

    /// <summary>
    /// Generic request envelope whose constructor leaves CallContext null and Request at
    /// default(T), so a sender must assign both; ServiceResponse&lt;T&gt; by contrast pre-builds
    /// its Status.
    /// </summary>
    public class ServiceRequest<T> : iTimeKeepBase
    {
        public ServiceCallContext CallContext { get; set; }
        public T Request { get; set; }

        public ServiceRequest()
        {
        }
    }

    public class ServiceResponse<T> : iTimeKeepBase
    {
        /// <summary>
        /// Status starts as a GenericError with ErrorCode "OK", so a response that never sets it
        /// reads as a success.
        /// </summary>
        public GenericError Status { get; set; }
        public T Response { get; set; }

        public ServiceResponse()
        {
            Status = new GenericError();
        }
    }

    /// <summary>
    /// Billing-system counterpart of ServiceRequest&lt;T&gt;; CallContext also starts null and
    /// Request at default(T).
    /// </summary>
    public class BillingSystemServiceRequest<T> : iTimeKeepBase
    {
        public BillingSystemCallContext CallContext { get; set; }
        public T Request { get; set; }

        public BillingSystemServiceRequest()
        {
        }
    }

    /// <summary>
    /// All three credential strings start as "" rather than null, so reading them off a default
    /// context never yields null.
    /// </summary>
    public class AccountCredentials : iTimeKeepBase
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string AuthenticationToken { get; set; }

        public AccountCredentials()
        {
            UserName = "";
            Password = "";
            AuthenticationToken = "";
        }
    }

    /// <summary>
    /// No constructor, so all four strings start null.
    /// </summary>
    public class AuthenticationClaims : iTimeKeepBase
    {
        public string UserName { get; set; }
        public string Issuer { get; set; }
        public string Realm { get; set; }
        public string Token { get; set; }
    }

    /// <summary>
    /// No constructor: AdditionalConstrains is null until a list is assigned, and RoleLevel starts
    /// at 0.
    /// </summary>
    public class PermissionClaim : iTimeKeepBase
    {
        public string Realm { get; set; }
        public string Type { get; set; }
        public List<string> AdditionalConstrains { get; set; }
        public int RoleLevel { get; set; }
    }

    /// <summary>
    /// No constructor, so every field starts null, including on the instance that
    /// ServiceCallContext creates.
    /// </summary>
    public class APICallerInformation : iTimeKeepBase
    {
        public string AppIdentifier { get; set; }
        public string APIToken { get; set; }
        public string DeviceId { get; set; }
        public string Realm { get; set; }
    }

    /// <summary>
    /// Keeps the moment as the string DT, with TZ holding the offset and zone id as strings;
    /// nothing here parses or checks them.
    /// </summary>
    public class DateTimeWithTimeZone : iTimeKeepBase
    {
        public string DT { get; set; }
        /// <summary>
        /// Resolves to the TimeZoneInfo contract class below, not System.TimeZoneInfo, because a
        /// type in the enclosing namespace takes precedence over one imported by using System.
        /// </summary>
        public TimeZoneInfo TZ { get; set; }

        public DateTimeWithTimeZone()
        {
            DT = "";
            TZ = new TimeZoneInfo();
        }
    }

    public class TimeZoneInfo : iTimeKeepBase
    {
        public string Offset { get; set; }
        public string TimeZoneId { get; set; }

        public TimeZoneInfo()
        {
            Offset = "";
            TimeZoneId = "";
        }
    }

    /// <summary>
    /// Status record: the constructor sets ErrorCode to "OK" and blanks the label and description,
    /// while InternalError is not assigned and stays null.
    /// </summary>
    public class GenericError : iTimeKeepBase
    {
        public string ErrorCode { get; set; }
        public string ErrorLabel { get; set; }
        public string ErrorDescription { get; set; }
        public string InternalError { get; set; }

        public GenericError()
        {
            ErrorCode = "OK";
            ErrorLabel = "";
            ErrorDescription = "";
        }
    }

    public class SystemInformation : iTimeKeepBase
    {
        public string SystemId { get; set; }
        public string SystemLabel { get; set; }
        public string VersionNumber { get; set; }
        public string VersionName { get; set; }

        public SystemInformation()
        {
            SystemId = "";
            SystemLabel = "";
            VersionNumber = "";
            VersionName = "";
        }
    }

    /// <summary>
    /// EventTimeUTC is kept as a plain string; CustomInfo starts as an empty list, so pairs can be
    /// added without creating it first.
    /// </summary>
    public class ExternalEventInformation : iTimeKeepBase
    {
        public string EventTimeUTC { get; set; }
        public int Level { get; set; }
        public int UserId { get; set; }
        public string TraceId { get; set; }
        public string Source { get; set; }
        public string Location { get; set; }
        public string Message { get; set; }
        public string Description { get; set; }
        public List<NameValuePair> CustomInfo { get; set; }

        public ExternalEventInformation()
        {
            EventTimeUTC = "";
            Level = 0;
            UserId = 0;
            TraceId = "";
            Source = "";
            Location = "";
            Message = "";
            Description = "";
            CustomInfo = new List<NameValuePair>();
        }
    }

    public class ClientAppInformation : iTimeKeepBase
    {
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string DeviceId { get; set; }
        public string DeviceType { get; set; }

        public ClientAppInformation()
        {
            AppName = "";
            AppVersion = "";
            DeviceId = "";
            DeviceType = "";
        }
    }

    public class UserInformation : iTimeKeepBase
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool Disabled { get; set; }
        public string CountryName { get; set; }
        public string ZipCode { get; set; }
        public string TimeZoneName { get; set; }
        public int FailedLoginAttempt { get; set; }
        public string CreatedOn { get; set; }
        public string CreatedBy { get; set; }

        public UserInformation()
        {
            UserId = 0;
            UserName = "";
            FirstName = "";
            LastName = "";
            Disabled = false;
            CountryName = "";
            ZipCode = "";
            TimeZoneName = "";
            FailedLoginAttempt = 0;
            CreatedOn = "";
            CreatedBy = "";
        }
    }

    /// <summary>
    /// Location is pre-built and TimeZoneOffsetInMinutes starts at 0; the _External title and
    /// practice area are separate strings alongside the plain ones.
    /// </summary>
    public class UserProfile : iTimeKeepBase
    {
        public int UserId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public LocationInfo Location { get; set; }
        public string TimeZone { get; set; }
        // EXTENDED PROPRIETY FIELDS
        public int TimeZoneOffsetInMinutes { get; set; }
        public string Title { get; set; }
        public string PracticeArea { get; set; }
        public string Title_External { get; set; }
        public string PracticeArea_External { get; set; }
        public string Initials { get; set; }
        public string CreatedOn { get; set; }

        public UserProfile()
        {
            UserId = 0;
            Email = "";
            FirstName = "";
            LastName = "";
            Phone = "";
            Location = new LocationInfo();
            TimeZone = "";
            Title = "";
            PracticeArea = "";
            Title_External = "";
            PracticeArea_External = "";
            Initials = "";
            CreatedOn = "";
        }
    }

    /// <summary>
    /// Identified by the string UserId_Local instead of an integer id; Phone is not set in the
    /// constructor and so starts null.
    /// </summary>
    public class LocalUserInformation : iTimeKeepBase
    {
        public string UserId_Local { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Initials { get; set; }
        public string Title { get; set; }
        public string PracticeArea { get; set; }
        public string LocationName { get; set; }

        public LocalUserInformation()
        {
            UserId_Local = "";
            Initials = "";
            FirstName = "";
            LastName = "";
            Email = "";
            Title = "";
            PracticeArea = "";
            LocationName = "";
        }
    }

    public class UserAndPropertyValue : iTimeKeepBase
    {
        public int UserId { get; set; }
        public string PropertyValue { get; set; }

        public UserAndPropertyValue()
        {
            UserId = 0;
            PropertyValue = "";
        }
    }

    /// <summary>
    /// PropertyLevel defaults to 10, the level marked legacy; a user-level save has to set it to
    /// PropertyLevelType.ForUser (20) explicitly.
    /// </summary>
    public class PropertyInfo : iTimeKeepBase
    {
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
        public int PropertyLevel { get; set; }

        public PropertyInfo()
        {
            PropertyName = "";
            PropertyValue = "";
            PropertyLevel = 10;  // legacy property
        }
    }

    /// <summary>
    /// The levels a property value is saved at (PropertyInfo.PropertyLevel).
    /// </summary>
    public static class PropertyLevelType
    {
        /// <summary>
        /// The value for PropertyInfo.PropertyLevel on user-level saves; it differs from the
        /// constructor default of 10.
        /// </summary>
        public const int ForUser = 20;
    }

    public class PropertySettings : iTimeKeepBase
    {
        public bool AllowOverride { get; set; }
        public int MinRoleLevelForAccess { get; set; }

        public PropertySettings()
        {
            // set settings compatible with the original Property implementation

            AllowOverride = true;
            MinRoleLevelForAccess = 3999; //  Administrator
        }
    }

    /// <summary>
    /// Settings is built even while ApplySettings is false, so a non-null Settings does not by
    /// itself mean that settings were supplied; read ApplySettings for that.
    /// </summary>
    public class PropertyUpdateInfo : iTimeKeepBase
    {
        public PropertyInfo Info { get; set; }
        public bool ApplySettings { get; set; }
        public PropertySettings Settings { get; set; }

        public PropertyUpdateInfo()
        {
            Info = new PropertyInfo();
            ApplySettings = false;
            Settings = new PropertySettings();
        }
    }

    public class NameValuePair : iTimeKeepBase
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public NameValuePair()
        {
            Name = "";
            Value = "";
        }
    }

    /// <summary>
    /// Every member starts non-null: a new user, a new subscription and an empty permission list.
    /// </summary>
    public class UserAndSubscriptionInfo : iTimeKeepBase
    {
        public UserInformation User { get; set; }
        public SubscriptionInformation Subscription { get; set; }
        public List<string> Permissions { get; set; }

        public UserAndSubscriptionInfo()
        {
            User = new UserInformation();
            Subscription = new SubscriptionInformation();
            Permissions = new List<string>();
        }
    }

    /// <summary>
    /// Like UserAndSubscriptionInfo, but with the richer UserProfile and an empty LicensedModules
    /// list; nothing starts null.
    /// </summary>
    public class SubscriptionUserProfile : iTimeKeepBase
    {
        public SubscriptionInformation Subscription { get; set; }
        public UserProfile User { get; set; }
        public List<string> Permissions { get; set; }
        public List<LicensedModule> LicensedModules { get; set; }

        public SubscriptionUserProfile()
        {
            Subscription = new SubscriptionInformation();
            User = new UserProfile();
            Permissions = new List<string>();
            LicensedModules = new List<LicensedModule>();
        }
    }

    /// <summary>
    /// UserId and SubscriptionId are nullable and start null. PropertyLevel is a string here,
    /// unlike the int in PropertyInfo. AllowOverride defaults to false, where PropertySettings
    /// defaults it to true, and MinimumRoleLevelForAccess starts at 0 rather than null.
    /// </summary>
    public class PropertyInformation : iTimeKeepBase
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int? UserId { get; set; }
        public int? SubscriptionId { get; set; }
        public bool AllowOverride { get; set; }
        public string PropertyLevel { get; set; }
        public int? MinimumRoleLevelForAccess { get; set; }

        public PropertyInformation()
        {
            Name = "";
            Value = "";
            UserId = null;
            SubscriptionId = null;
            AllowOverride = false;
            PropertyLevel = "";
            MinimumRoleLevelForAccess = 0;
        }
    }

    /// <summary>
    /// Timing record for one step. TotalMS is a double and the start and end times are strings;
    /// ThreadIds is a HashSet, so adding the same thread id twice keeps one entry.
    /// </summary>
    public class RuntimeStatistics : iTimeKeepBase
    {
        public RuntimeStatistics()
        {
            Details = new List<NameValuePair>();
            StepName = "";
            StartTimeUTC = "";
            EndTimeUTC = "";
            TotalMS = 0.0;
            ThreadIds = new HashSet<int>();
        }

        public List<NameValuePair> Details { get; set; }

        public string EndTimeUTC { get; set; }

        public string StartTimeUTC { get; set; }

        public string StepName { get; set; }

        public double TotalMS { get; set; }

        public HashSet<int> ThreadIds { get; set; }
    }

    public class DeviceInformation : iTimeKeepBase
    {
        public DeviceInformation()
        {
            DeviceId = "";
            DeviceName = "";
            DeviceType = "";
            AppName = "";
            AppVersion = "";
        }

        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// Every field, screen height, width and density included, is a string that defaults to "".
    /// </summary>
    public class DeviceContext : iTimeKeepBase
    {
        public string PlatformName { get; set; }
        public string AppVersion { get; set; }
        public string AppBuild { get; set; }
        public string DeviceType { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceName { get; set; }
        public string OSName { get; set; }
        public string OSVersion { get; set; }
        public string Locale { get; set; }
        public string ScreenHeight { get; set; }
        public string ScreenWidth { get; set; }
        public string ScreenDensity { get; set; }

        public DeviceContext()
        {
            PlatformName = "";
            AppVersion = "";
            AppBuild = "";
            DeviceType = "";
            DeviceModel = "";
            DeviceName = "";
            OSName = "";
            OSVersion = "";
            Locale = "";
            ScreenHeight = "";
            ScreenWidth = "";
            ScreenDensity = "";
        }
    }
}
