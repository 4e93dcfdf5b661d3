/*
 * Requests a sort of timers or templates, giving a sort type and a list of time entry ids.
 * TimerTemplateSortTypes holds the sort type names as string constants.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class Request_TimerTemplateSort : iTimeKeepBase
    {
        /// <summary>
        /// Unlike Request_TimerOrder, this sets no default, so SortType stays null unless the
        /// caller assigns it.
        /// </summary>
        public string SortType { get; set; }
        public List<string> TimeEntryIds { get; set; }
    }

    public class TimerTemplateSortTypes
    {
        public const string DragDrop = "DragDrop";
        public const string ClientLabel = "ClientLabel";
        public const string ClientName = "ClientName";
        public const string MatterLabel = "MatterLabel";
        public const string MatterName = "MatterName";
        public const string CreationTimestamp = "CreationTimestamp";
    }
}
