/*
 * Loads, caches and filters time entries for a date range and entry type, and starts, stops, adds
 * and submits timecards. For the Worked view it merges server results (time entries plus timers
 * that have accumulated time) with the entries held by the time card manager, keeping the merged
 * list in _cache and the covered days in _ranges so that later loads of covered days skip the
 * server. Calendar loads always go to the server, and every other type is read only from the
 * manager. Timer and save operations are handed to the timer controller and to new
 * TimecardController instances, and several of them are not awaited, so the returned task
 * completes before that work does. Dispose re-enables timers on manager entries in the loaded span
 * and then empties the cache and ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using iTK_UniversalCore.Code;
using iTK_UniversalCore.Controllers;
using Splat;

namespace iTimeKeep.Client.ViewModels
{
	public class TimeEntriesService : ITimeEntriesService, IDisposable, IEnableLogger
	{
		readonly ITimerService _timerService;

	    readonly IVaultService _vaultService;
		readonly ISmartTeamService _smartTeamService;
	    readonly ITimerController _timerController;

        readonly IDeviceService _deviceService;
        readonly IOCGService _ocgService;
        readonly IMatterService _matterService;

        /// <summary>
        /// Merged Worked-view entries from the server and the manager. Before each merge, entries
        /// whose TimeEntryId matches an incoming one are removed, so each id appears once.
        /// </summary>
        List<TimeEntryModel> _cache;
        /// <summary>
        /// Dates already fetched for the worked view, as added by AddDateRange; ExistsDateRange
        /// checks that every day of the range is present.
        /// </summary>
        List<DateTime> _ranges;

	    readonly IAlvatiaWebApiService _alvatiaWebApiService;

		readonly IPropertyService _property;
	    readonly ITimeCardManager _timeCardManager;

		TimecardDefaultValueProviderCollection _defaultValueProviders;

        /// <summary>
        /// Every dependency is optional. A null argument falls back to Factory.Resolve, so callers
        /// can pass substitutes and otherwise get the registered services.
        /// </summary>
        public TimeEntriesService(ITimeCardManager timeCardManager = null, IPropertyService property = null, IAlvatiaWebApiService alvatiaWebApiService = null, IMatterService matterService = null, IOCGService ocgService = null, IDeviceService deviceService = null,
                                  ITimerController timerController = null, ISmartTeamService smartTeamService = null, IVaultService vaultService = null, ITimerService timerService = null)
        {
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _smartTeamService = smartTeamService ?? Factory.Resolve<ISmartTeamService>();
            _deviceService = deviceService ?? Factory.Resolve<IDeviceService>();
            _ocgService = ocgService ?? Factory.Resolve<IOCGService>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
			_property = property ?? Factory.Resolve<IPropertyService>();
	        _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
	        _timerController = timerController ?? Factory.Resolve<ITimerController>();
	        _timerService = timerService ?? Factory.Resolve<ITimerService>();

		    _cache = new List<TimeEntryModel>();
            _ranges = new List<DateTime>();
        }

	    /// <summary>
	    /// Worked results come from the cache and the manager, Calendar results come straight from
	    /// the server for one day, and all other types come only from the time card manager.
	    /// </summary>
	    public async Task<ServiceResponse<IEnumerable<TimeEntryModel>>> LoadTimeEntries(DateTime fromDate, DateTime toDate, TimeEntryType type)
		{
			var response = new ServiceResponse<IEnumerable<TimeEntryModel>>();

			// Exit the synchron flow here...
			await Task.Yield();

			switch (type)
			{
				case TimeEntryType.Worked:
				{ 

					// On the first load the cache is filled and the range recorded, so the
					// ExistsDateRange check below finds the range and does not fetch it again.
					if (_cache.IsNullOrEmpty())
					{
						var entries = await GetTimeEntries(fromDate, toDate);
						_cache.AddRange(entries.Response.Select(TimeEntryModel.NewFromEntry));
						_ranges.AddDateRange(fromDate,toDate);
					}
					// A range counts as loaded when every day of it is in _ranges, so a new
					// range fully covered by earlier loads is not fetched again.
					if (!ExistsDateRange(fromDate, toDate))
					{
						var entries = await GetTimeEntries(fromDate, toDate);
						var fetched = entries.Response.Select(TimeEntryModel.NewFromEntry).ToList();
						// Fetched entries replace cached ones with the same id, so a refetch
						// updates entries instead of duplicating them.
						_cache.RemoveAll(x => fetched.Any(y => y.TimeEntryId.Equals(x.TimeEntryId)));
						_cache.AddRange(fetched);
						_ranges.AddDateRange(fromDate, toDate);
					}

					// now we will load the timecards from managers
					var entriesFromApplicationModel = GetEntriesFromManager(fromDate, toDate, type);
					// el truco, primero quitar los que ya existen...
					_cache.RemoveAll(x => entriesFromApplicationModel.Any(y => y.TimeEntryId.Equals(x.TimeEntryId)));
					// The response is built next as a deferred query over _cache. It is evaluated
					// only when the caller enumerates it, so it sees _cache as it is at that
					// moment, and DisableTimer is set to true only on the entries actually
					// enumerated.
					_cache.AddRange(entriesFromApplicationModel);

					// now lets filter that range
					response.Response = _cache.Where(x => 
						x.WorkDateAsDate >= fromDate && 
						x.WorkDateAsDate <= toDate &&
						FromTimeEntryTypeToStatuses(type).Contains(x.Status)).Select(x => { x.DisableTimer = true; return x; }
					).OrderByDescending(x => x.WorkDateAsDate);
					break;
				}
				case TimeEntryType.Calendar:
				{
					// Calendar results are not cached and only use entries whose work date equals
					// fromDate exactly. Entries are de-duplicated by id and ordered by creation,
					// newest first.
					var entries = await GetTimeEntries(fromDate, toDate);
					response.Response = entries.Response.Select(TimeEntryModel.NewFromEntry).Where(x =>x.WorkDateAsDate == fromDate).DistinctBy(t => t.TimeEntryId).OrderByDescending(x => x.CreatedOnAsSortable);
					break;
				}
				default:
					{
						// A deferred filter over the manager's live list, so entries added to the
						// manager before enumeration are included.
						response.Response = GetEntriesFromManager(fromDate, toDate, type);
						break;
					}
			}


			return response;
		}


	    /// <summary>
	    /// Returns a lazy filter over the manager's TimeEntries. It is re-run every time it is
	    /// enumerated, and LoadTimeEntries enumerates it once per cached entry in RemoveAll and
	    /// once more in AddRange.
	    /// </summary>
	    IEnumerable<TimeEntryModel> GetEntriesFromManager(DateTime fromDate, DateTime toDate, TimeEntryType type)
	    {
            return _timeCardManager.TimeEntries.Where(x =>
            x.WorkDateAsDate >= fromDate &&
                x.WorkDateAsDate <= toDate &&
                FromTimeEntryTypeToStatuses(type).Contains(x.Status));
	    }

	    /// <summary>
	    /// Fetches time entries and timers for the same date-only period, caching matters for the
	    /// entries on the way. Timers are added only when they have accumulated time and their id
	    /// is not already present. For example, entries A and B plus timers B (5000 ms), C (0 ms)
	    /// and D (1200 ms) yield A, B and D.
	    /// </summary>
	    async Task<ServiceResponse<IEnumerable<TimeEntry>>> GetTimeEntries(DateTime from, DateTime to)
	    {
	        var request = new Request_GetTimeEntries
	        {
	            Period = new TimePeriod
	            {
	                FromDate = iTimeKeepUtils.FormatDateOnly(from),
	                ToDate = iTimeKeepUtils.FormatDateOnly(to)
	            },
	            IncludeMatterInformation = false,
	            IncludeAllCloudEntries = false
	        };

	        var responseTask = await _alvatiaWebApiService.GetTimeEntries(request);
            // An error status stops the load with ApiCallException before any matter caching or
            // timer request happens.
            if (iTimeKeepUtils.IsError(responseTask.Status))
	        {
	            throw new ApiCallException(responseTask.Status);
	        }

	        await _matterService.EnsureMattersAreCached(responseTask.Response.TheTimeEntries.Select(x => x.MatterId).ToList());

	        // The timer request reuses the already formatted dates from the entry request, so both
	        // calls cover the same days.
	        var getTimersTask =
	            await
	                _alvatiaWebApiService.GetTimers(new Request_GetTimers
	                {
	                    FromDate = request.Period.FromDate,
	                    ToDate = request.Period.ToDate
	                });

	        var totalTimeEntries = new List<TimeEntry>();
	        totalTimeEntries.AddRange(responseTask.Response.TheTimeEntries);

	        await getTimersTask
	            .TheTimeEntries
	            .Where(t => t.Metadata.TimerAccumulatedMilliseconds > 0)
	            .Foreach(t =>
	            {
	                if (totalTimeEntries.All(te => te.TimeEntryId != t.TimeEntryId))
	                {
	                    totalTimeEntries.Add(t);
	                }
	            });

            // The returned status is that of the time-entry call, and the timer call's response
            // contributes only entries.
            return new ServiceResponse<IEnumerable<TimeEntry>>
            {
                Status = responseTask.Status,
                Response = totalTimeEntries
            };
	    }

	    /// <summary>
	    /// Worked and other unlisted types get committed statuses without Draft or SaveError.
	    /// Incomplete gets Draft and SaveError, Errors gets SaveError only, and Calendar accepts
	    /// all of them. A new array is built on every call, including once per element inside the
	    /// LINQ filters.
	    /// </summary>
	    string[] FromTimeEntryTypeToStatuses(TimeEntryType type)
	    {
	        switch (type)
	        {
                case TimeEntryType.Errors:
                    return new[] { "SaveError" };
                case TimeEntryType.Incomplete:
                    return new[] { "Draft", "SaveError" };
                case TimeEntryType.Calendar:
                    return new[]
                    {
                    "Saved",
                    "Final",
                    "SavePending",
                    "Saving",
                    "Draft",
                    "SaveError",
                    "FinalEditable",
                    "Final"
                    };
                default:
                    return new[]
                    {
                    "Saved",
                    "Final",
                    "SavePending",
                    "Saving",
                    "FinalEditable",
                    "Final"
                    };
            }
	       
	    }

	    /// <summary>
	    /// Walks the range one day at a time and needs every day in _ranges. List.Contains compares
	    /// full DateTime values, so days 1 to 3 count as loaded only if values with the same time
	    /// of day as fromDate were added for days 1, 2 and 3.
	    /// </summary>
	    bool ExistsDateRange(DateTime fromDate, DateTime toDate)
	    {
	        for (var day = fromDate; day <= toDate; day = day.AddDays(1))
	        {
	            if (!_ranges.Contains(day))
	                return false;
	        }
	        return _ranges.Contains(toDate);
	    }

	    /// <summary>
	    /// Undoes the DisableTimer flag that LoadTimeEntries sets, but only on the manager's
	    /// Worked-status entries. It spans from the earliest to the latest loaded day, so days
	    /// between separate loads are included.
	    /// </summary>
	    void EnableTimersBack()
	    {
	        if (_ranges.Any())
	        {
	            var times = GetEntriesFromManager(_ranges.Min(), _ranges.Max(), TimeEntryType.Worked);
	            foreach (var time in times)
	            {
	                time.DisableTimer = false;
	            }
	        }
	    }

		#region Timer

		/// <summary>
		/// Completes immediately, so a failure in starting the timer does not reach the caller
		/// through this task.
		/// </summary>
		public Task StartTimer(TimeEntryModel timeEntry)
		{
			if (timeEntry == null)
				return Task.FromResult(0);

			_timerController.StartTimerAsync(timeEntry).FireAndForgetWithErrors();

			// The entry is registered with the manager only when no entry with its id exists, so
			// repeated starts do not duplicate it.
			if (_timeCardManager.TimeEntries.All(x => x.TimeEntryId != timeEntry.TimeEntryId))
			{
			    _timeCardManager.TimeEntries.Add(timeEntry);
			}

			return Task.FromResult(0);
		}

		/// <summary>
		/// When timer submission is forced, the entry is added and submitted in the background.
		/// Otherwise it is only added, and the returned task completes at once in either case.
		/// </summary>
		public Task AddTimeEntryAndStartTimer(TimeEntryModel timeEntryModel)
		{
	        if (_property.ForceTimerSubmission())
	        {
	            AddTimeEntryAndStartTimerAndSubmit(timeEntryModel).FireAndForgetWithErrors();
	            return Task.FromResult(0);
			}


		    // In the pattern used by AddTimeEntryOrSubmit, the second argument carries
		    // !ToBeSavedAsDraft and the third IsInTimerMode, so this call adds a non-final entry
		    // in timer mode. The defaults are saved right away, without waiting for the add.
		    var timecardController = new TimecardController();
		    timecardController.AddNewTimecardAsync(timeEntryModel, false, true).FireAndForgetWithErrors();
		    _timeCardManager.SaveTimeCardDefaults(timeEntryModel);
		    return Task.FromResult(0);
		}

		public Task StopTimer(TimeEntryModel timeEntry)
		{
		    if (timeEntry != null)
		    {
		        _timerController.StopTimerAsync(timeEntry).FireAndForgetWithErrors();
		    }
			return Task.FromResult(0);
		}

		#endregion

		/// <summary>
		/// Builds an empty Draft entry, with no default matter or work date applied, and returns it
		/// while the add, and any forced submission, keeps running.
		/// </summary>
		public Task<TimeEntryModel> CreateQuickTimer(DateTime? date = null)
		{
	        var entry = CreateTimeEntryModel(date, "QuickTimer", true);

	        if (_property.ForceTimerSubmission())
	        {
	            AddTimeEntryAndStartTimerAndSubmit(entry).FireAndForgetWithErrors();
	            return Task.FromResult(entry);
	        }

	        var timecardController = new TimecardController();
            timecardController.AddNewTimecardAsync(entry,false, true).FireAndForgetWithErrors();
	        _timeCardManager.SaveTimeCardDefaults(entry);

			return Task.FromResult(entry);
		}

	    void TimerDemoHack(TimeEntryModel theEntry)
	    {
	        if (SettingsApp.Current().InDemoMode)
	        {
	            var previousEntry = _timeCardManager.TimeEntries.FirstOrDefault(x => x.IsTimerRunning);

	            previousEntry?.StopTimer(DateTime.Now);

	            theEntry.StartTimer(DateTime.UtcNow);
	            theEntry.RequestRefreshTimerButtons();
	        }
	    }

	    /// <summary>
	    /// Falls back to the unassigned matter when none is set before adding.
	    /// </summary>
	    async Task AddTimeEntryAndStartTimerAndSubmit(TimeEntryModel theEntry)
	    {
			if (string.IsNullOrWhiteSpace(theEntry.MatterId))
			{
				theEntry.MatterId = _property.UnassignedMatter();
			}

	        // The submit is awaited only after the add, so the entry exists on the server before
	        // it is submitted.
	        var theServerOperation = new TimecardController();
            await theServerOperation.AddNewTimecardAsync(theEntry, false, true);
	        await theServerOperation.SubmitIncompleteTimeEntry(theEntry);
        }

	    /// <summary>
	    /// New entries start as Draft, and ToBeSavedAsDraft comes from the property service. With
	    /// createEmptyTimeCard set, nothing else is filled in.
	    /// </summary>
	    public TimeEntryModel CreateTimeEntryModel(DateTime? date, string createdFrom, bool createEmptyTimeCard = false)
	    {
		    var timeEntryModel = new TimeEntryModel
		    {
				ToBeSavedAsDraft = _property.DefaultNewEntriesToDraft(),
				Status = "Draft",
				CreatedFrom = createdFrom
		    };

		    // A given date is set directly, and only the matter default is applied. Without a
		    // date, the work date default provider supplies it as well. The collection used is
		    // kept in _defaultValueProviders and replaces the one from any earlier call.
		    if (!createEmptyTimeCard)
		    {
		        if (date.HasValue)
		        {
		            timeEntryModel.WorkDateAsDate = date.Value;
		            _defaultValueProviders =
		                TimecardDefaultValueProviderCollection.Create().Add(Factory.Resolve<DefaultMatterProvider>());
		        }
		        else
		        {
		            _defaultValueProviders =
		                TimecardDefaultValueProviderCollection.Create()
		                .Add(Factory.Resolve<DefaultMatterProvider>())
		                .Add(Factory.Resolve<DefaultWorkDateProvider>());
		        }

		        _defaultValueProviders?.SetDefaultValues(timeEntryModel);
		    }

			return timeEntryModel;
	    }

		// re-Submit
		public async Task<TimeEntryModel> Submit(TimeEntryModel theTimeEntry)
		{
			this.Log().Debug("Submiting time card " + theTimeEntry.TimeEntryId);

			// The snapshot is taken before the update and taken again only on a non-error result,
			// so after a failure it keeps the state sent to the server.
			theTimeEntry.LatestCommittedChanges = TimeEntryModel.ToEntry(theTimeEntry);

		    var timecardController = new TimecardController();
		    var submitResponse = await timecardController.UpdateTimecardAsync(theTimeEntry, true);
		    if (!iTimeKeepUtils.IsError(submitResponse))
			{
				theTimeEntry.LatestCommittedChanges = TimeEntryModel.ToEntry(theTimeEntry);
			}

			return theTimeEntry;
		}

	    /// <summary>
	    /// New entries are added, as final unless ToBeSavedAsDraft. In background mode the add is
	    /// not awaited, so the returned model may not reflect it yet. Existing entries are updated,
	    /// and their smart team participants are then added without awaiting.
	    /// </summary>
	    public async Task<TimeEntryModel> AddTimeEntryOrSubmit(TimeEntryModel timeEntryModel, bool executeInBackground = false)
	    {
	        var timecardController = new TimecardController();
	        if (timeEntryModel.NotAddedToServerYet)
	        {
	            this.Log().Debug("Save process: AddNewTimecardAsync");
	            if (executeInBackground)
	            {
	                timecardController.AddNewTimecardAsync(timeEntryModel, !timeEntryModel.ToBeSavedAsDraft,
	                    timeEntryModel.IsInTimerMode).FireAndForgetWithErrors();
	            }
	            else
	            {
	                await timecardController.AddNewTimecardAsync(timeEntryModel, !timeEntryModel.ToBeSavedAsDraft, timeEntryModel.IsInTimerMode);
	            }
	        }
	        else
	        {
	            // Saved entries use the synchronous update path, and only this path turns an error
	            // result into ApiCallException.
	            if (timeEntryModel.Status == "Saved")
	            {
	                this.Log().Debug("Save process: UpdateSavedTimecardSYNC");
	                var errorSavedTimecardAsync = await timecardController.UpdateSavedTimecardSYNC(timeEntryModel);
	                if (iTimeKeepUtils.IsError(errorSavedTimecardAsync))
	                {
	                    throw new ApiCallException(errorSavedTimecardAsync);
	                }
	            }
	            else
	            {
	                this.Log().Debug("Save process: UpdateTimecardAsync");
	                // Only a Draft that is still meant to stay a draft is sent as non-final. For
	                // example, Draft with ToBeSavedAsDraft false gives isFinal true, and SaveError
	                // always gives true.
	                var isFinal = !(timeEntryModel.Status == "Draft" && timeEntryModel.ToBeSavedAsDraft);
	                await timecardController.UpdateTimecardAsync(timeEntryModel, isFinal);
	            }

	            _smartTeamService.AddParticipants(timeEntryModel.TimeEntryId).FireAndForgetWithErrors();
	        }

	        return timeEntryModel;

	    }

	    /// <summary>
	    /// The entry is submitted unless it is in timer mode. Whether it is added or updated
	    /// depends on NotAddedToServerYet, and the model is refreshed in place from the changed
	    /// entry the server returns.
	    /// </summary>
	    public async Task<TimeEntryModel> AddOrUpdateRunningTimeEntryFromOffline(TimeEntryModel timeEntryModel)
	    {
		    var te = TimeEntryModel.ToEntry(timeEntryModel);
		    var request = new Request_TimeEntryChange
		    {
				Entry = te,
				InTimerMode = timeEntryModel.IsInTimerMode,
				Profile = ProfileHelper.CreateTimecardProfile(timeEntryModel),
				Submit = !timeEntryModel.IsInTimerMode
		    };


		    Response_TimeEntryChange response;


		    
		    if (timeEntryModel.NotAddedToServerYet)
		    {
			    response = await _alvatiaWebApiService.AddRunningTimeEntryFromOffline(request);
			    timeEntryModel.RefreshEntryWithNewDataAndNotify(response.ChangedTimeEntry,true);
		    }
		    else
		    {
			    response = await _alvatiaWebApiService.UpdateRunningTimeEntryFromOffline(request);
				timeEntryModel.RefreshEntryWithNewDataAndNotify(response.ChangedTimeEntry,false);
		    }

		    return timeEntryModel;
	    }

		public void Dispose()
		{
            this.Log().Debug("Disposing TimeEntriesService");
            // Runs before the ranges are cleared, because it reads their earliest and latest days.
            EnableTimersBack();
            _cache = new List<TimeEntryModel>();
            _ranges = new List<DateTime>();
        }
	}
}
