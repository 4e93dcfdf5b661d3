/*
 * Response and batch wrappers for time entries. One holds a list of entries together with their
 * matters. Another reports a change with the changed entry, error information and a stopped timer,
 * and a batch item pairs an entry with its status. Constructors create the nested objects and
 * lists so they start non-null, but TemporaryTimecardId is left null.
 */
using System.Collections.Generic;
namespace iTimeKeepContracts.v3
{
    /* Data Contracts for /api/v3/get-timeentries*/

    public class Response_GetTimeEntries : iTimeKeepBase
    {
        public List<TimeEntry> TheTimeEntries { get; set; }

        public List<Matter> TheMatters { get; set; }

        public Response_GetTimeEntries()
        {
            TheTimeEntries = new List<TimeEntry>();
            TheMatters = new List<Matter>();
        }
    }


    public class Response_TimeEntryChange : iTimeKeepBase
    {
        public TimeEntry ChangedTimeEntry { get; set; }

        public GenericError UpdateErrorInformation { get; set; }

        public TimerInfo StoppedTimer { get; set; }

        //Used in the new-timecard flows
        public string TemporaryTimecardId { get; set; }

        public Response_TimeEntryChange()
        {
            ChangedTimeEntry = new TimeEntry();
            UpdateErrorInformation = new GenericError();
            StoppedTimer = new TimerInfo();
        }
    }

    public class TimeBatchItem : iTimeKeepBase
    {
        public TimeEntry Entry { get; set; }

        public GenericError Status { get; set; }

        public TimeBatchItem()
        {
            Entry = new TimeEntry();
            Status = new GenericError();
        }
    }

    /// <summary>
    /// Adds a TitlePracticeLocation to the inherited entry and matter lists. It has no constructor
    /// of its own, so that property stays null while the base constructor still creates both lists.
    /// </summary>
    public class Response_GetTimeEntriesOCG : Response_GetTimeEntries
    {
        public TitlePracticeLocation TitlePracticeLocation { get; set; }
    }
}
