/*
 * Two requests are linked by a ReserveKey string. One asks to lock up to MaxEntries pending
 * entries, and the other unlocks by that key and carries import information.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    public class Request_LockPendingTimeEntries : iTimeKeepBase
    {
        public int MaxEntries { get; set; }
        public string ReserveKey { get; set; }
    }

    public class Request_UnlockTimeEntries : iTimeKeepBase
    {
        public string ReserveKey { get; set; }
        public List<TimeEntryImportInformation> ImportInformation { get; set; }
    }
}
