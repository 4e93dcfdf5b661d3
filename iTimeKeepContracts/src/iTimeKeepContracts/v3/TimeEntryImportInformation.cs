/*
 * Reports the import state of one time entry: its id, a status text, a status date noted as UTC,
 * error details and a local import id. All strings start empty and the error object is created.
 */
namespace iTimeKeepContracts.v3
{
    public class TimeEntryImportInformation : iTimeKeepBase
    {
        public string TimeEntryId { get; set; }


        public string Status { get; set; }


        public string StatusDate { get; set; } //utc

        public GenericError SaveErrorInformation = new GenericError();

        public string ImportLocalTimeEntryId { get; set; }

        public TimeEntryImportInformation()
        {
            TimeEntryId = "";
            Status = "";
            StatusDate = "";
            SaveErrorInformation = new GenericError();
            ImportLocalTimeEntryId = "";
        }
    }
}
