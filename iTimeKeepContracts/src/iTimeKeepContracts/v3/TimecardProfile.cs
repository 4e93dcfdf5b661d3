using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// Provides a description of the components on a timecard
    /// </summary>
    public class TimecardProfile : iTimeKeepBase
    {
        /// <summary>
        /// The location where the matter exists
        /// </summary>
        public string Matter_LocationName { get; set; }

        /// <summary>
        /// The practice area of the matter
        /// </summary>
        public string Matter_PracticeArea { get; set; }

        public string Matter_Label { get; set; }

        public string Matter_Group { get; set; }
        /// <summary>
        /// The flag to indicate whether the time is to be marked as billable
        /// </summary>
        public bool Matter_IsBillable { get; set; }

        /// <summary>
        /// The id of the client
        /// </summary>
        public string Client_Id { get; set; }

        public string Client_Label { get; set; }

        public string Client_Group { get; set; }

        /// <summary>
        /// The set of codes available with the matter
        /// </summary>
        public List<TimeCode> Time_Codes { get; set; }

        /// <summary>
        /// The location of the timekeeper
        /// </summary>
        public LocationInfo Time_Location { get; set; }

        /// <summary>
        /// List of features the timecard supports
        /// </summary>
        public List<string> Time_Features { get; set; }

        /// <summary>
        /// The currency used when billing will be billed
        /// </summary>
        public string Bill_Currency { get; set; }

        /// <summary>
        /// Matter_Label and Client_Label are not set here and stay null, unlike the other strings.
        /// </summary>
        public TimecardProfile()
        {
            Matter_LocationName = "";
            Matter_PracticeArea = "";
            Client_Id = "";
            Time_Codes = new List<TimeCode>();
            Time_Location = new LocationInfo();
            Time_Features = new List<string>();
            Matter_Group = "";
            Client_Group = "";
            Matter_IsBillable = true;
            Bill_Currency = "";
        }
    }
}
