namespace iTimeKeepContracts.v3
{
    //This is the Response Contract for the billing system admin livestream GetLogs request

    public class LiveStreamLogEntry : iTimeKeepBase
    {
        // See before versioning: --> public string id { get; set; }, see LogId

        public string ChangeId { get; set; }                // Is used for paging.  This will be the new ID for the document in the change feed container (string representation of long holding the Cosmos _ts for this web api instance)
        public string ChangeDate { get; set; }              // UTC date time of the change; a Web API client tracking the change log can use this field to filter logs to the time period of interest.
        public string ChangeSource { get; set; }            // Indicates where the modification originated.  This is controlled by the em4000.library in CXP.  Raw updates where subscribers edit the contaets of the change feed container directly will be denoted "COSMOS_CHANGE_FEED"
        /// <summary>
        /// Compare against these status words exactly, since the field holds free text and not an
        /// enum.
        /// </summary>
        public string ChangeStatus { get; set; }            // Not Started, Commited, In Doubt, Cancelled, Failed
        /// <summary>
        /// A count above zero means earlier attempts did not finish.
        /// </summary>
        public int ChangeRetryCount { get; set; }           // How many times a particular update has been atempted
        public string ChangeErrorMessage { get; set; }      // For instances where a particular issue (e.g. a timecard didn't match any cli_id from the CMS) has occured, this will hold the error message relating to the status.

        /// <summary>
        /// SubscriptionId is an int here, while TimecardId is a string.
        /// </summary>
        public int SubscriptionId { get; set; }                    // Appears on every document
        public string TimecardId { get; set; }

        /// <summary>
        /// The Custom fields have no meaning defined in this contract.
        /// </summary>
        public string Custom1 { get; set; }
        public string Custom2 { get; set; }
        public string Custom3 { get; set; }
    }
}
