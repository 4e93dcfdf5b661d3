/*
 * Wraps OCG support: access to an OCGClient, enabled and configured checks, building timecard data
 * from an entry, error reporting, and fetching and applying issue status for time entries.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3;
using iTimeKeepContracts.v3.Livestream;
using iTK_UniversalCore;
namespace iTimeKeep.Client.ViewModels
{
    public interface IOCGService
    {
        OCGClient GetOcgClient();

        bool IsOCGEnabled();
        
        bool IsOCGConfigured();

        TimecardData CreateOCGTimecardData(TimeEntryModel theEntry);

        Task ReportOCGError(TimeEntryModel theEntry);

        Task<List<TimeEntriesIssues>> GetOcgStatus(List<string> timeEntries);

        void UpdateOcgStatusTimeEntries(List<TimeEntryModel> timeEntries);
    }
}
