using System.Collections.Generic;

namespace iTimeKeepContracts.v3.OCG
{
    /// <summary>
    /// issues lists the problems found for the timecard named by time_id.
    /// </summary>
    public class TimecardValidationResult
    {
        public string time_id { get; set; }
        public List<ComplianceIssue> issues { get; set; }

        // This represents the data that will be uploaded to the change feed (CXP will process again when this change occurs and persist any updates)
        public iTimeKeepContracts.v3.Livestream.TimecardData submitted_data { get; set; }

    }

    public class ComplianceIssue
    {
        public class issue_types
        {
            public const string error = "error";
            public const string warning = "warning";
            public const string action = "action";
        }

        /// <summary>
        /// Use the issue_types constants, since the comparison is made on text.
        /// </summary>
        public string issue_type { get; set; }          // element from the above list
        public string message { get; set; }             // human readable message to present to the client

        //metadata
        public string needs_ack  { get; set; }          // just echos back what has been posted.
        /// <summary>
        /// Both of these are echoed back exactly as they were posted.
        /// </summary>
        public string data_field { get; set; }          // echos back what has been posted.
        public string rule       { get; set; }             // no longer used by OCG, but will be used by us (maybe) in a future release
        public string scope      { get; set; }             // no longer used by OCG, but will be used by us (maybe) in a future release

        /// <summary>
        /// The JSON names here are set explicitly in camel case, unlike the snake_case properties
        /// above.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("narrativeResult")]
        public List<OcgNarrativeResult> NarrativeResult { get; set; }

        [Newtonsoft.Json.JsonProperty("transcriptedErrors")]
        public string TranscriptedErrors { get; set; }

        /// <summary>
        /// Lists the names of the fields that failed validation.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("failingFields")]
        public List<string> FailingFields { get; set; }
    }
}
