/*
 * Holds string constants grouped by use (route names, a watch settings key and stored-setting
 * keys) so that callers share one spelling of each.
 */
namespace iTimeKeep.Client
{
    /// <summary>
    /// Values are const, so they are compiled into every calling assembly, and changing one needs
    /// those callers rebuilt before they see the new text.
    /// </summary>
    public static class Routes
    {
        public const string GroupName = "group.com.alvatia.itimekeep.vnext";
        public const string SubmitTimeEntry = "SUBMIT_TIME_ENTRY";
        public const string UserChoice = "USER_CHOICE";
        public const string TodayWorkHours = "TODAY_HOURS";
        public const string PreviousWorkHours = "PREVIOUS_WORKHOURS";
        public const string PersistedTimer = "PERSISTED_TIMER";
        public const string LocalStoredInformation = "LOCAL_STORED_INFORMATION1";
        public const string RequestLocalInformation = "REQUEST_LOCAL_INFORMATION";
    }

    public static class WatchConstants
    {
        public const string WATCH_SETTINGS = "WATCH_SETTINGS";
    }

    public static class UserDefaultKeys
    {
        public const string VAULT_NAME = "VAULT";

        public const string TIME_ENTRIES_TO_REFRESH_IN_APP = "TimeEntriesToRefresh";
        public const string TIME_ENTRIES_DELETED_FROM_APP = "TimeEntriesDeleted";
    }
}
