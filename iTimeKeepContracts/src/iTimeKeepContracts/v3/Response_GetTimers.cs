/*
 * Returns time entries alongside matters in two separate lists. The constructor creates both lists
 * empty.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class Response_GetTimers : iTimeKeepBase
    {
        public Response_GetTimers()
        {
            TheTimeEntries = new List<TimeEntry>();
            TheMatters = new List<Matter>();
        }

        public List<TimeEntry> TheTimeEntries { get; set; }
        public List<Matter> TheMatters { get; set; }
    }
}
