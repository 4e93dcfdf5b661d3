using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// Full profile of a timecard for analysis, covering subscription, system, timekeeper, matter,
    /// time, billing and validation data. It has no constructor, so lists and nested objects are
    /// null until they are assigned.
    /// </summary>
    public class FullTimecardProfile : iTimeKeepBase
    {
        /// <summary>
        /// Version of the profile record, distinct from System_Version, which is the version of the
        /// backend system.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// The subscription key value for the user's subscription
        //Required
        /// </summary>
        public int Subscription_Key { get; set; }

        //Recommended
        public string Subscription_Name { get; set; }
        

        public string System_Label { get; set; } //The friendly name of the backend system

        public string System_Version { get; set; } //The version of the backend system

        public string System_BackendType { get; set; } //Backend type is the backend database type (SqlServer/MySql/Oracle)

        public bool System_ManualImport { get; set; } //Flag to indicate whether the system is a manual-import-time type of system or import time directly

        /// <summary>
        /// The backend system key value for the user
        /// User is required
        /// </summary>
        public int Timekeeper_Key { get; set; }

        public string Timekeeper_Key_External { get; set; }

        public string Timekeeper_Email { get; set; }

        public string Timekeeper_FirstName { get; set; }

        public string Timekeeper_LastName { get; set; }

        public LocationInfo Timekeeper_Location { get; set; } //Location of the user.  Ignored for system wide profiles

        public string Timekeeper_Title { get; set; }

        public string Timekeeper_PracticeArea { get; set; }

        public string Timekeeper_Title_External { get; set; }

        public string Timekeeper_PracticeArea_External { get; set; }

        public string Timekeeper_Initials { get; set; }

        public string Client_OpaqueKey { get; set; } //If there is a unique identifier for the client it should be passed here. Optional

        public string Client_Id { get; set; } //Clients are always optional, but should be provided if available

        public string Client_Number { get; set; }

        public string Client_Group { get; set; }

        public string Matter_OpaqueKey { get; set; } //If there is a unique identifier for the matter it should be passed here.  Optional

        public string Matter_Id { get; set; } //Required.  The unique id to identify the matter

        public string Matter_Number { get; set; }

        public string Matter_Group { get; set; } //Group, for example Billing Group/AssoAccounts, Responsibile Attorney, etc

        public LocationInfo Matter_Location { get; set; } //Location of the matter/client.  Required unless timekeeper_location is provided.

        public string Matter_PracticeArea { get; set; }

        public string Matter_PracticeArea_External { get; set; }

        public bool Matter_IsBillable { get; set; }

        public string Time_Key { get; set; } //The primary key for identifying the time (what they call it).

        public string Time_Key_External { get; set; } //If this is time that originated from a different system then it should be recorded here, and in the time key

        public string Time_WorkDate { get; set; } //iso-standard

        /// <summary>
        /// Hours recorded when the profile was taken. Time_Changes holds the values from earlier
        /// points in time.
        /// </summary>
        public decimal Time_WorkHours { get; set; }

        public bool Time_IsBillable { get; set; } //Optional.  Used to signify if the time entry is one where we will consider it to be not billable to the client.

        public bool Time_IsVacation { get; set; } //Optional.  We need to know if this entry should be ignored from time entry calculations

        public bool Time_IsFuture { get; set; } //Optional.  The value is set at the time the timecard is loaded into the system

        public int Time_Velocity { get; set; } //How many updates/revisions to the timecard

        public decimal Time_Granularity { get; set; } //.5 = 30 minutes, .25 == 15 minutes

        public List<TimeCode> Time_Codes { get; set; } //The set of codes sent with the timecard.

        public int Time_UpdateCount { get; set; } //how many times this entry were updated.  The createdon,createdby and createlocation are in the 0th index of the list

        public int Time_ErrorCount { get; set; } //The number of times the timecard had a validation error

        public int Time_TotalCollaborators { get; set; } //How many people at location worked on the timecard.  NOTE: 1 = the creator (not really working together).  

        public List<string> Time_Features { get; set; } //List of features used to create the timecard

        /// <summary>
        /// Time_InitialValues and Time_LatestValues hold the first and the most recent change
        /// snapshots. Time_Changes holds the full sequence.
        /// </summary>
        public TimecardChange Time_InitialValues { get; set; }

        public TimecardChange Time_LatestValues { get; set; }

        public List<TimecardChange> Time_Changes { get; set; }

        /// <summary>
        /// Whole hours only, so any fraction is lost.
        /// </summary>
        public int Time_DraftTimeInHours { get; set; }

        public int Time_CloudTimeInHours { get; set; }

        public TimecardCRC Time_CRC { get; set; }

        public string Bill_Currency { get; set; } //The currency code used to bill

        /// <summary>
        /// Example: a rate of 300 and 1.5 hours gives 450.
        /// </summary>
        public decimal Bill_TotalFee { get; set; } //A calculated field, based on billRate * hours

        public decimal Bill_HourlyRate { get; set; } //The current hourly rate of the timekeeper

        public int Val_TotalValidations { get; set; } //How many times were validations were performed on the time entry

        public bool Val_EverHadIssues { get; set; }

        public List<TimecardValidation> Val_History { get; set; }
    }
}
