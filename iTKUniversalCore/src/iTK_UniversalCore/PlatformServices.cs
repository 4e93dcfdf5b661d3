/*
 * Gathers small platform-facing contracts and constants: a load coordinator that tracks which
 * LoadType services are loaded, default values for time entries, messaging and real-time channel
 * subscription, remote notification permission, log file retrieval, and string constants used as
 * timecard status and time period filters.
 */
using iTK_UniversalCore.Code;

namespace iTK_UniversalCore
{
    public interface ILoadCoordinator
    {
        bool AreAllLoaded(System.Collections.Generic.List<LoadCoordinator.LoadType> services);

        /// <summary>
        /// Reports its outcome through the returned GenericError, and forceReload defaults to
        /// false.
        /// </summary>
        System.Threading.Tasks.Task<iTimeKeepContracts.v3.GenericError> EnsureLoad(System.Collections.Generic.List<LoadCoordinator.LoadType> services, bool forceReload = false);
        void MarkAsLoaded(LoadCoordinator.LoadType loaded);

        bool IsLoaded(LoadCoordinator.LoadType loaded);

        void Reset();

        /// <summary>
        /// Takes a single LoadType where EnsureLoad takes a list, and forceReload likewise defaults
        /// to false.
        /// </summary>
        System.Threading.Tasks.Task<iTimeKeepContracts.v3.GenericError> EnsureLoadType(LoadCoordinator.LoadType loadType, bool forceReload = false);
    }

    /// <summary>
    /// By its parameter names, SetDefaultValues writes onto an entry, while UpdateDefaultValues
    /// takes an entry as the source that the defaults are based on.
    /// </summary>
    public interface ITimecardDefaultValueProvider
    {
        void SetDefaultValues(TimeEntryModel onThisEntry);
        void UpdateDefaultValues(TimeEntryModel basedOnThisEntry);
    }


    public enum UserResponseNotification
    {
        Activated,
        Denied,
        None
    }

    public enum Severity
    {
        Error,
        Warning,
        Info,
    }

    
    public enum MessageType
    {
        Message,
        Warning,
        Error
    }

    public interface IMessageManager
    {

        /// <summary>
        /// This property is write-only, so callers can switch the manager on or off but cannot read
        /// that state back through this interface.
        /// </summary>
        bool Enabled { set; }

        ChatRoomCollection Rooms { get; }

        System.Threading.Tasks.Task InitializeMessageManager();
    }

    public interface IMessageHandler
    {
        System.Threading.Tasks.Task ProcessMessage(iTimeKeepContracts.v3.Message message);
        string GetName();
        
    }


    public enum MissingTimePeriod
    {
        month,
        week,
        yesterday
    }

    public enum IssueType
    {
        Errors,
        OCG,
        Matter
    }
    /// <summary>
    /// Extends Splat's IEnableLogger, so implementations get Splat's logging extension methods.
    /// </summary>
    public interface IProperty : Splat.IEnableLogger
    {
        System.Threading.Tasks.Task<iTimeKeepContracts.v3.GenericError> LoadProperty();
    }

    public static class TimeCardStatus
    {
        /// <summary>
        /// Each constant's string value is identical to its own member name.
        /// </summary>
        public const string ALL = "ALL";
        public const string ERRORS = "ERRORS";
        public const string DRAFTS = "DRAFTS";
        public const string DRAFTS_WITHOUT_MATTER = "DRAFTS_WITHOUT_MATTER";
        public const string SUBMITTED = "SUBMITTED";
        public const string TIMERS = "TIMERS";
        public const string FINAL = "FINAL";
    }

    public static class TimePeriods
    {
        /// <summary>
        /// Because nameof produces the member's own name, each value equals its name, so renaming a
        /// member also changes the string it stands for.
        /// </summary>
        public const string ALL = nameof(TimePeriods.ALL);
        public const string TODAY = nameof(TimePeriods.TODAY);
        public const string LAST7 = nameof(TimePeriods.LAST7);
        public const string LAST14 = nameof(TimePeriods.LAST14);
    }

    public interface IRaiseCanExecuteChanged
    {
        void RaiseCanExecuteChanged();
    }

    public interface IRealTime
    {
        /// <summary>
        /// Authorization is passed as a callback that returns a Task of object, rather than as a
        /// ready value, along with a client id.
        /// </summary>
        System.Threading.Tasks.Task Initialize(System.Func<System.Threading.Tasks.Task<object>> authorizationCallback, string clientId);
        /// <summary>
        /// Each subscription pairs a channel description with an async handler for its messages,
        /// while Unsubscribe needs only the channel name.
        /// </summary>
        void Subscribe(iTimeKeepContracts.v3.MessageTransportChannel channelInfo, System.Func<iTimeKeepContracts.v3.Message, System.Threading.Tasks.Task> MessageHandler);
        void Unsubscribe(string channelName);
    }

    public interface IRemoteNotifications
    {
        System.Threading.Tasks.Task RequestActivate();

        System.Threading.Tasks.Task RequestActivateManually();

        bool AreNotificationsEnabled();

        bool WillTakeToSettings();

        /// <summary>
        /// Reports the status as Activated, Denied or None.
        /// </summary>
        UserResponseNotification GetNotificationsStatus();

        void NavigateToSettings();

    }

    public interface ILogDataRetriever
    {
        /// <summary>
        /// Dates are exposed as strings, while FilesForDate takes a DateTime.
        /// </summary>
        System.Collections.Generic.List<string> Dates { get; }

        /// <summary>
        /// asString defaults to true, and the result is a list of strings either way.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> FilesForDate(System.DateTime date, bool asString = true);
    }
}
