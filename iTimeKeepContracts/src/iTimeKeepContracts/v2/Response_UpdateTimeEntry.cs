/*
 * Returns an updated v3 TimeEntry together with a GenericError; the constructor creates both, so
 * neither member starts null.
 */
using iTimeKeepContracts.v3;

namespace iTimeKeepContracts.v2
{
    public class Response_UpdateTimeEntry
    {
        public TimeEntry UpdatedTimeEntry { get; set; }

        public GenericError UpdateErrorInformation { get; set; }

        public Response_UpdateTimeEntry()
        {
            UpdatedTimeEntry = new TimeEntry();
            UpdateErrorInformation = new GenericError();
        }
    }
}
