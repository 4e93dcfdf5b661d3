/*
 * Forwards timer and timer-template operations to the web API service. Each method converts
 * between TimeEntryModel and request or entry types, and returned entries are wrapped with
 * TimeEntryModel.NewFromEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
	public class TimerService : ITimerService
	{
	    readonly IAlvatiaWebApiService _alvatiaWebApiService;

	    public TimerService(IAlvatiaWebApiService alvatiaWebApiService = null)
	    {
	        _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
	    }

        /// <summary>
        /// Both dates are sent date-only. The result is a lazy Select, so new models are created
        /// each time it is enumerated.
        /// </summary>
        public async Task<IEnumerable<TimeEntryModel>> GetTimers(DateTime fromDate, DateTime toTime)
        {
            var getTimers = new Request_GetTimers
            {
                FromDate = iTimeKeepUtils.FormatDateOnly(fromDate),
                ToDate = iTimeKeepUtils.FormatDateOnly(toTime)
            };

            var responseTimers = await _alvatiaWebApiService.GetTimers(getTimers);

            return responseTimers.TheTimeEntries.Select(TimeEntryModel.NewFromEntry);

        }

        public Task DeleteTimer(string timerId)
		{
		    return _alvatiaWebApiService.DeleteTimerTemplate(timerId);
		}

		/// <summary>
		/// Passes DateTime.Now to the request conversion, while UpdateTemplate uses the
		/// parameterless overload.
		/// </summary>
		public async Task<TimeEntryModel> CreateTimerTemplate(TimeEntryModel timer)
		{
			return TimeEntryModel.NewFromEntry(await _alvatiaWebApiService.CreateTimerTemplate(timer.ToRequestTimerChange(DateTime.Now)));
		}


        /// <summary>
        /// The ids are sent in the order given.
        /// </summary>
        public Task UpdateOrderTimer(List<string> timeOrders)
        {
            return _alvatiaWebApiService.UpdateOrderTime(new Request_TimerOrder()
            {
                TimeEntryIds = timeOrders
            });
        }

		/// <summary>
		/// The passed-in timer is refreshed in place, and a separate new model is also returned
		/// from the same response.
		/// </summary>
		public async Task<TimeEntryModel> UpdateTemplate(TimeEntryModel timer)
		{
			var request = timer.ToRequestTimerChange(); 
			var response = await _alvatiaWebApiService.UpdateTemplate(request);
			timer.RefreshEntryWithNewDataAndNotify(response, false);
			return TimeEntryModel.NewFromEntry(response);
			
		}

		/// <summary>
		/// Uses the same API call as DeleteTimer, taking the id from the model.
		/// </summary>
		public Task DeleteTemplate(TimeEntryModel timer)
		{
			return _alvatiaWebApiService.DeleteTimerTemplate(timer.TimeEntryId);
		}

		public Task PinTimer(string timerId)
		{
			return _alvatiaWebApiService.PinTimer(timerId);
		}

        public Task UnPinTimer(string timerId)
        {
            return _alvatiaWebApiService.UnpinTimer(timerId);
        }

        public async Task<TimeEntryModel> CreatePausedTimer(TimeEntryModel timeEntryModel)
        {
            var entry = TimeEntryModel.ToEntry(timeEntryModel);
            var response = await _alvatiaWebApiService.CreatePauseTimer(entry);
            return TimeEntryModel.NewFromEntry(response);
        }
    }
}
