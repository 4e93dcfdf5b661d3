/*
 * Request and response classes for time entries and a running timer. TimePeriod's dates and
 * TimerInfo's StartingTimeUTC are strings, so parsing and formatting happen wherever they are
 * read. TimeEntryVersion pairs an entry id with a version id, and TimerInfo and
 * Request_RestoreTimer reuse it to point at one exact version. The GroupBy and SortBy constant
 * classes supply the strings for the GroupBy and SortBy lists of Request_AdvancedTimeEntryReport.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    public class TimePeriod : iTimeKeepBase
    {
        public string FromDate { get; set; }
        public string ToDate { get; set; }
    }

    public class Request_TimeEntryChange : iTimeKeepBase
    {
        public TimeEntry Entry { get; set; }
        public bool InTimerMode { get; set; }
        public bool Submit { get; set; }
        public TimecardProfile Profile { get; set; }
    }

    public class TimeEntryVersion : iTimeKeepBase
    {
        public string TimeEntryId { get; set; }
        public string VersionId { get; set; }
    }

    public class TimerInfo : iTimeKeepBase
    {
        /// <summary>
        /// A new timer gets a blank entry reference, an empty start time and zero accumulated time,
        /// so no member starts null.
        /// </summary>
        public TimerInfo()
        {
            TimeEntryInfo = new TimeEntryVersion();
            StartingTimeUTC = "";
            // AccumulatedMilliseconds is an int, so it holds at most 2,147,483,647 ms, about 24.8
            // days.
            AccumulatedMilliseconds = 0;
        }
        /// <summary>
        /// TimeEntryId + VersionId of WIP time
        /// </summary>
        public TimeEntryVersion TimeEntryInfo { get; set; }

        /// <summary>
        /// UTC Time at which timer was startet (ISO-Format)
        /// </summary>
        public string StartingTimeUTC { get; set; }

        /// <summary>
        /// Number of milliseconds that had accumulated on the timer prior to start at the time of Request
        /// </summary>
        public int AccumulatedMilliseconds { get; set; }
    }

    public class Response_StartTimer : iTimeKeepBase
    {
        /// <summary>
        /// Both timers start as blank TimerInfo objects. A response that only fills one of them
        /// still carries the other with empty fields rather than null.
        /// </summary>
        public Response_StartTimer()
        {
            StartedTimer = new TimerInfo();
            StoppedTimer = new TimerInfo();
        }
        public TimerInfo StartedTimer { get; set; }
        public TimerInfo StoppedTimer { get; set; }
    }

    public class Request_GetTimeEntries : iTimeKeepBase
    {
        public Request_GetTimeEntries()
        {
            Period = new TimePeriod();
            // Both flags default to true. A request that sets only Period asks for all cloud
            // entries and for matter information.
            IncludeAllCloudEntries = true;
            IncludeMatterInformation = true;
        }
        public TimePeriod Period { get; set; }
        public bool IncludeAllCloudEntries { get; set; }
        public bool IncludeMatterInformation { get; set; }
    }

    public class Request_GetTimeEntriesById : iTimeKeepBase
    {
        public Request_GetTimeEntriesById()
        {
            TimeEntryIds = new List<string>();
            IncludeMatterInformation = true;
        }
        public bool IncludeMatterInformation { get; set; }
        public List<string> TimeEntryIds { get; set; }
    }

    public class Request_TimeEntryText : iTimeKeepBase
    {
        public Request_TimeEntryText()
        {
            Text = "";
            // UsedVoice defaults to true, so a caller sending typed text must set it to false.
            UsedVoice = true;
        }
        public string Text { get; set; }
        public bool UsedVoice { get; set; }
    }

    public class Request_RestoreTimer : iTimeKeepBase
    {
        public int HistoryId { get; set; }
        public TimeEntryVersion TimeEntryInfo { get; set; }
    }

    public class Request_Search : iTimeKeepBase
    {
        public Request_Search()
        {
            Text = "";
        }
        public string Text { get; set; }
    }

    public class Request_TimeEntryReport : iTimeKeepBase
    {
        public string Format { get; set; }
        public TimePeriod Period { get; set; }
    }

    /// <summary>
    /// Inherits Format and Period and adds list filters. No list is created here, so any filter
    /// left unset is null, not empty.
    /// </summary>
    public class Request_AdvancedTimeEntryReport : Request_TimeEntryReport
    {
        public List<string> MatterIds { get; set; }
        public List<string> Statuses { get; set; }
        public List<string> BillableStatuses { get; set; }
        public List<string> ClientIds { get; set; }
        public List<int> TimekeeperIds { get; set; }
        public List<string> GroupBy { get; set; }
        public List<string> SortBy { get; set; }
    }

    public class AdvancedTimeEntryReportGroupBy
    {
        public const string Client = "Client";
        public const string Matter = "Matter";
        public const string TimeKeeper = "Timekeeper";
    }

    public class AdvancedTimeEntryReportSortBy
    {
        public const string Client = "Client";
        public const string Matter = "Matter";
        /// <summary>
        /// ClientId and MatterId hold "Client Id" and "Matter Id", with a space, while Client and
        /// Matter hold plain words. Compare them exactly as written.
        /// </summary>
        public const string ClientId = "Client Id";
        public const string MatterId = "Matter Id";
        public const string Timekeeper = "Timekeeper";
        public const string Status = "Status";
        public const string WorkDate = "WorkDate";
        public const string Billable = "Billable";
    }
}
