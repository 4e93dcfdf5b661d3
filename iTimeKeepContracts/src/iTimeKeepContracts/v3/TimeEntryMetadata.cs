using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// Server-side state for a time entry: status, save errors, timer state and version.
    /// </summary>
    public class TimeEntryMetadata : iTimeKeepBase
    {
        public int SubscriptionId { get; set; }

        public string CreatedOn { get; set; }

        public string Status { get; set; }

        public string StatusDate { get; set; } //utc

        public GenericError SaveErrorInformation { get; set; }

        public string TimerStartingTime { get; set; }

        /// <summary>
        /// An int, so it overflows after roughly 24.8 days of accumulated milliseconds.
        /// </summary>
        public int TimerAccumulatedMilliseconds { get; set; }

        /// <summary>
        /// A comma delimited list of fields to presever when changes are applied.
        /// Typically used on field by field basis but can be used as a comma delimited list
        /// </summary>
        public List<string> ReadOnlyFields { get; set; }

        /// <summary>
        /// Version of the entry. It defaults to "".
        /// </summary>
        public string VersionId { get; set; }

        public IntelligentTeamInformation IntelligentTeamInfo { get; set; }

        public string BulkAction { get; set; }

        public TimeEntryMetadata()
        {
            SubscriptionId = 0;
            CreatedOn = "";
            Status = "";
            StatusDate = "";
            SaveErrorInformation = new GenericError();
            TimerStartingTime = "";
            TimerAccumulatedMilliseconds = 0;
            ReadOnlyFields = new List<string>();
            VersionId = "";
            IntelligentTeamInfo = new IntelligentTeamInformation();
            // Defaults to the text "None" rather than "", so a check for an empty value does not
            // detect that no bulk action was set.
            BulkAction = "None";
        }
    }

    /// <summary>
    /// CreatedBy is not created, so it is null unless it is set.
    /// </summary>
    public class IntelligentTeamInformation
    {
        public UserSummary CreatedBy { get; set; }

        public bool CreatedThroughIntelligentTeam { get; set; }

    }
}
