/*
 * Deletes a time entry model and reports the outcome as a GenericError with an "OK" or "FAILED"
 * code. Templates are removed from the time card manager's collection and then deleted through the
 * timer service, with any exception turned into a FAILED result carrying its message. Other
 * entries must pass CanBeDeleted; a running timer is stopped locally first, and the deletion
 * itself goes through a new TimecardController, whose result is returned as is.
 */
using System;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;

using iTimeKeepContracts.v3;

using JetBrains.Annotations;


namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Used for delete a <see cref="TimeEntryModel"/>.
    /// </summary>
    public class DeleteEntryService : IDeleteEntryService
    {        
        private readonly ITimeCardManager _timeCardManager;
        private readonly ITimerController _timerController;
        private readonly ITimerService _timerService;

        public DeleteEntryService(
            ISyncManager syncManager = null,
            ITimerController timerController = null,
            ITimerService timerService = null,
            ITimeCardManager timeCardManager = null)
        {
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _timerController = timerController ?? Factory.Resolve<ITimerController>();           
            _timerService = timerService ?? Factory.Resolve<ITimerService>();
        }

        [UsedImplicitly]
        public async Task<GenericError> Delete(TimeEntryModel entry, bool executeInBackground = false)
        {
            GenericError error;
            // The template flag alone picks the path; templates skip the CanBeDeleted check that
            // ordinary entries must pass.
            if (entry.IsTemplate)
            {
                error = await DeleteTemplate(entry);
            }
            else
            {
                error = await DeleteTimeEntry(entry);
            }

            return error;
        }

        /// <summary>
        /// Removes the template from the time card and deletes it through the timer service.
        /// </summary>       
        private async Task<GenericError> DeleteTemplate(TimeEntryModel entry)
        {
            try
            {
                // The local removal comes before the service call, so if the service throws, the
                // template is already gone from the collection and FAILED is returned.
                _timeCardManager.TimeEntries.Remove(entry.TimeEntryId);

                await _timerService.DeleteTemplate(entry);
                return new GenericError { ErrorCode = "OK" };
            }
            catch (Exception e)
            {
                return new GenericError { ErrorCode = "FAILED", ErrorDescription = e.Message };
            }
        }

        /// <summary>
        /// Stops a running timer locally and deletes the entry through the time card controller.
        /// </summary>       
        private async Task<GenericError> DeleteTimeEntry(TimeEntryModel entry)
        {
            if (!entry.CanBeDeleted())
            {
                // A FAILED result from this check carries no description, unlike the exception
                // path for templates.
                return new GenericError { ErrorCode = "FAILED" };
            }

            if (entry.IsTimerRunning)
            {
                // The timer is stopped before the delete so the entry is not left running while it
                // is removed.
                _timerController.StopTimerLocally(entry);
            }

            var controller = new TimecardController();
            // Exceptions thrown by the controller are not caught here and reach the caller of
            // Delete.
            return await controller.DeleteTimeEntryAsync(entry);
        }
    }
}
