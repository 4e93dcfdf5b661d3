/*
 * Offers timer actions for a widget, where start and stop are synchronous and end is async.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IWidgetTimerService
    {
        void StartTimer(TimeEntryModel theEntry);

        void StopTimer(TimeEntryModel theEntry);

        Task EndTimer(TimeEntryModel theEntry);

        /// <summary>
        /// The nudge amount is in minutes, and the method returns an int.
        /// </summary>
        int NudgeTimer(int nudgeAmountInMinutes, TimeEntryModel theEntry);
    }
}
