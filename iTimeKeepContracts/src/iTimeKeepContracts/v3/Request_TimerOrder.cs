/*
 * Orders timers by a list of time entry ids; SortType defaults to "DragDrop".
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class Request_TimerOrder : iTimeKeepBase
    {
        public string SortType { get; set; } = "DragDrop";
        public List<string> TimeEntryIds { get; set; }
    }
}
