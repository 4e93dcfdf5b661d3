/*
 * Ends a timer on a time entry, with variants that also submit or validate it, and converts timer
 * time into decimal work hours.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IEndTimerService
    {
        Task<TimeEntryModel> EndTimer(TimeEntryModel timeEntryModel);

        Task EndTimerAndSubmit(TimeEntryModel timeEntryModel);

        decimal CalculateWorkHoursFromTimer(TimeEntryModel timeEntryModel, decimal workHours);

        Task<TimeEntryModel> EndTimerWithValidation(TimeEntryModel timeEntryModel);
    }
}
