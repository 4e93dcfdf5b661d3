using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// One snapshot of a timecard at the time it changed, with who made the change, when and where,
    /// and the text statistics of the time description.
    /// </summary>
    public class TimecardChange : iTimeKeepBase
    {
        public string ChangeType { get; set; }

        public string Source { get; set; }

        public int User_Key { get; set; }

        public string User_Email { get; set; }

        public string ChangedOn { get; set; }//utc

        public string ChangedOn_Local { get; set; }

        public string ChangedOn_DayOfWeek { get; set; }

        /// <summary>
        /// Hour of day from 0 to 23, taken from the local time.
        /// </summary>
        public int ChangedOn_HourOfDay { get; set; }

        public LocationInfo ChangedOn_Location { get; set; }

        public int Time_CharCount { get; set; }

        public int Time_WordCount { get; set; }

        public string Time_WorkDate { get; set; }

        public decimal Time_WorkHours { get; set; }

        public string Time_WarningChars { get; set; }

        public List<string> ChangedFields { get; set; }

    }
    /// <summary>
    /// The allowed values for TimecardChange.ChangeType. They are compared as text, so renaming one
    /// breaks data already stored.
    /// </summary>
    public class TimecardChangeTypes
    {
        // The types of timecard changes that can be recorded
        public const string Create   = "Create";
        public const string Update   = "Update";
        public const string Delete   = "Delete";
        public const string Submit   = "Submit";
        public const string Import   = "Import";
        public const string Finalize = "Finalize"; //Not really a system generated event, rather it notifies us at the time the timecard is billed/transmitted (mostly for record keeping)
    }


    /// <summary>
    /// Not all of its fields are set: Issues stays null until it is assigned.
    /// </summary>
    public class TimecardValidation : iTimeKeepBase
    {
        //Timecards go through validations X-amount of times, such as upon save, upon smartcode clicks, then upon submission
        //This object contains the history of validation issues which occurs at those times.

        public string ValidatedOn { get; set; }

        public string Source { get; set; } //UI/Service/Policy/API/Hummingbird 

        public List<TimecardValidationIssue> Issues { get; set; }

    }

    /// <summary>
    /// One rule result from a validation pass.
    /// </summary>
    public class TimecardValidationIssue : iTimeKeepBase
    {
        public string IssueType { get; set; } //Warning/Error/Info

        /// <summary>
        /// The scope the rule was applied at:
        /// subscription / timekeeper / matter / timecard
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// The rule that was applied:
        /// 0 hours
        /// 4th of hour
        /// only bill one hour per 24hrs
        /// etc
        /// </summary>
        public string Rule { get; set; }

        /// <summary>
        /// What fields were involved
        /// The work_date, the work hours, selectionId0, etc
        /// </summary>
        public string DataField { get; set; }

        /// <summary>
        /// The description as to what happened
        /// </summary>
        public string Message { get; set; } 

        /// <summary>
        /// Some issues when encountered need to be acknowledged by the end user, like a warning that says you entered 0 hours on a 7.5 hour day
        /// This lets us know whether acknowledgement is needed
        /// </summary>
        public bool NeedsACK { get; set; }


        /// <summary>
        /// Some issues when encountered need to be acknowledged by the end user, like a warning that says you entered 0 hours on a 7.5 hour day
        /// This lets us know when the ACK was issued
        /// </summary>
        public string ACKOn { get; set; }

        /// <summary>
        /// Local-time counterpart of ACKOn.
        /// </summary>
        public string ACKOn_Local { get; set; }

        /// <summary>
        /// The user that acknowledged the issue
        /// </summary>
        public int User_Key { get; set; }

        public string User_Email { get; set; }
    }

    /// <summary>
    /// Used to track which features of the UTT forms were available, enabled, or utilized
    /// </summary>
    public class TimecardFeatures
    {
        /// <summary>
        /// The values stored in Time_Features. Renaming one breaks matching against stored
        /// profiles.
        /// </summary>
        public const string Draft = "Draft";
        public const string Timer = "Timer";
        public const string Voice = "Voice";
        public const string SmartCodes = "SmartCodes";
        public const string SuggestedMatters = "SuggestedMatters";
        public const string TimerNudge = "TimerNudge";
        public const string Recommender = "Recommender";



        /// <summary>
        /// A shared static list that any caller can change, which affects every user of it.
        /// </summary>
        public static readonly List<string> AllFeatures = new List<string>
        {
            Draft, Timer, Voice, SmartCodes, SuggestedMatters, TimerNudge, Recommender
        };
    }

    /// <summary>
    /// A named code attached to a timecard. TimeCodeType takes its values from TimeCodeTypes.
    /// </summary>
    public class TimeCode : iTimeKeepBase
    {
        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// The type of code this represents, in terms of the UTBMS
        /// </summary>
        public string TimeCodeType { get; set; }
    }

    public class TimeCodeTypes
    {
        public const string Task = "Task";
        public const string Activity = "Activity";
        public const string Phase = "Phase";
        public const string Location = "Location";
        public const string Tax = "Tax";
        public const string Billable = "Billable";
        public const string Vacation = "Vacation";
        public const string Other = "Other";
    }

    public class CustomTimecardFieldDefinition : iTimeKeepBase
    {
        /// <summary>
        /// FieldIndex ties the field to a slot. SortIndex only sets the display order.
        /// </summary>
        public int FieldIndex { get; set; }
        public string FieldId { get; set; }
        public int SortIndex { get; set; }
        public string Label { get; set; }
        public string FieldType { get; set; }

    }

    /// <summary>
    /// The inputs hashed to detect changes in a timecard. Each one is kept as a string so the hash
    /// input stays the same from run to run.
    /// </summary>
    public class TimecardCRC : iTimeKeepBase
    {
        //Data points that are used when calculating a CRC for a timecard
        public string CRC_MatterId { get; set; }
        public string CRC_WorkDescription { get; set; }
        public string CRC_WorkDate { get; set; }
        public string CRC_WorkHours { get; set; }
        public string CRC_Billable { get; set; }
        public string CRC_Vacation { get; set; }
        public List<TimeCode> CRC_Codes { get; set; }

        public TimecardCRC()
        {
            CRC_Codes = new List<TimeCode>();
        }
    }

    /// <summary>
    /// A location made of plain text parts that default to "".
    /// </summary>
    public class LocationInfo : iTimeKeepBase
    {
        public string LocationName { get; set; }

        public string Country { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public LocationInfo()
        {
            LocationName = "";
            Country = "";
            State = "";
            ZipCode = "";
        }
    }
}
