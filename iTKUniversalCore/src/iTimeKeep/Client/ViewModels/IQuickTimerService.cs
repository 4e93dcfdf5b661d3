/*
 * Creates a quick timer, and the date is null when omitted.
 */
using System;
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IQuickTimerService
    {
        Task<TimeEntryModel> CreateQuickTimer(DateTime? dateTime = default);
    }
}
