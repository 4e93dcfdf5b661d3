using iTimeKeep.Client;
using iTimeKeepContracts.v3;
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTK_UniversalCore.PlatformServices
{
    public enum WearableUserChoice
    {
        FinishDevice,
        FinishLater
    }

    /// <summary>
    /// See the summaries below for how the user's choice affects calendar sending and notification.
    /// </summary>
    public interface IWearableStation
    {
        /// <summary>
        /// This will:
        /// 1. Try to add time entry to wearable device. In android, if wearable device is not connected, use calendar handler.
        /// 2. Send Time Entry over to real calendar. This depends on the result of #1
        /// (if wearble OR calendar) added OR (finished later)
        /// - Send it to Calendar Handler
        /// - The gesture service
        /// (if device finished AND sent entry) OR (did not send entry)
        /// - Do not send to calendar handler
        /// 
        /// Notify_NewEntryAdded has to be called on the 3 of these cases and will not be called on the 4. However, in all 4 cases you still need to 
        /// Submit the latest entry coming in
        /// </summary>
        /// <param name="timeEntry"></param>
        /// <param name="choice"></param>
        /// <returns></returns>
        Task<GenericError> AddTimeEntry(TimeEntryModel timeEntry, WearableUserChoice choice);

        /// <summary>
        /// This will do the same as #1 above.
        /// 
        /// retriedSucceeded = true and updateByWatch = false. This is the only combination that would change behavior
        /// 1. Try to add time entry to wearable device
        /// (if wearable added) 
        /// - Call Notify_NewEntryAdded
        /// (if Android added entry)
        /// - Send Time Entry over to real calendar
        /// - Call Notify_NewEntryAdded
        /// </summary>
        /// <param name="timeEntry"></param>
        /// <param name="previousError"></param>
        /// <returns></returns>
        Task<GenericError> RetryAddTimeEntry(TimeEntryModel timeEntry, GenericError previousError);

        /// <summary>
        /// The result is wrapped in a ServiceResponse, so failures arrive inside it rather than as
        /// exceptions.
        /// </summary>
        Task<ServiceResponse<WearableData>> GetWatchData();

        /// <summary>
        /// Identifies the entry by id only.
        /// </summary>
        Task<GenericError> Notify_NewEntryAdded(string timeEntryId);
    }
}
