/*
 * Keeps an in-memory TimecardCollection of time entries in step with the server, one work date at
 * a time. Each day's WorkDateCollection carries a flag saying its full data is loaded. LoadPeriod,
 * IsPeriodLoaded, LoadEarlierDays and FindLoadedPeriod walk day by day reading that flag, and
 * within this class only ForceLoadWorkDateRange sets it. It does so after fetching entries and
 * timers, rebuilding the days and merging the results. It then picks the running timer, whose
 * assignment to CurrentTimerId keeps the IsCurrentTimer flags in line, and passes matters and the
 * whole collection to the matter and OCG services.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace iTK_UniversalCore
{
    public class TimeCardManager : ITimeCardManager
    {

        #region Private Variables

           private readonly DefaultWorkDateProvider _defaultWorkDateProvider;
           private readonly DefaultMatterProvider _defaultMatterProvider;
           private readonly IAlvatiaWebApiService _alvatiaWebApiService;
           private readonly IMatterService _matterService;
           private readonly IOCGService _ocgService;
           private string _currentTimerId;

        #endregion // Private Variables



        #region Constructors


        public TimecardCollection TimeEntries { get; } = new TimecardCollection();


        public TimeCardManager(
                    DefaultWorkDateProvider defaultWorkDateProvider = null,
                    DefaultMatterProvider defaultMatterProvider = null,
                    IAlvatiaWebApiService alvatiaWebApiService = null,
                    IMatterService matterService = null,
                    IOCGService ocgService = null)
        {
            // A null argument falls back to Factory resolution, so the parameterless call uses the
            // registered services.
            _defaultWorkDateProvider = defaultWorkDateProvider ?? Factory.Resolve<DefaultWorkDateProvider>();
            _defaultMatterProvider = defaultMatterProvider ?? Factory.Resolve<DefaultMatterProvider>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _ocgService = ocgService ?? Factory.Resolve<IOCGService>();
        }

        #endregion // Constructors




        #region Exposed Methods

            private bool IsFullTimeCardDataLoaded(DateTime thisDate)
            {
                WorkDateCollection w = TimeEntries.GetWorkDateCollection(thisDate);
                // A day with no WorkDateCollection counts as not loaded.
                return (w != null && w.IsFullTimecardDataLoaded);
            }


            private void SetFullTimeCardDataLoaded(DateTime thisDate)
            {
                // Uses the Safe lookup because the result is written to directly, unlike the check
                // above, which tolerates a null.
                WorkDateCollection w = TimeEntries.GetWorkDateCollectionSafe(thisDate);
                w.IsFullTimecardDataLoaded = true;
            }




            /// <summary>
            /// Often called by subscribers to DatePeriodHelper.DateRangeChanged to reload the required
            /// period of time from the server
            /// </summary>
            public async Task<GenericError> LoadPeriod(DateTime fromDate, DateTime toDate, bool forceReloadFromServer = false)
            {
                DateTime innerFromDate = fromDate;
                DateTime innerToDate = toDate;

                    // Loaded days are trimmed only from the two ends, so a loaded day in the
                    // middle is fetched again. Example: asking for days 1 to 7 with days 1, 2 and
                    // 7 loaded fetches days 3 to 6.
                    if (!forceReloadFromServer)
                    {
                        while (IsFullTimeCardDataLoaded(innerFromDate))
                        {
                            innerFromDate = innerFromDate.AddDays(1);
                        }
                        while (IsFullTimeCardDataLoaded(innerToDate))
                        {
                            innerToDate = innerToDate.AddDays(-1);
                        }
                    }
                    // The start can move past the end when every requested day is loaded; then
                    // nothing is fetched and an OK response is returned.
                    if (innerFromDate>innerToDate)
                    {
                        return ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
                    }
                return await this.ForceLoadWorkDateRange(innerFromDate, innerToDate);
            }



            public bool IsPeriodLoaded(DateTime fromDate, DateTime toDate)
            {
                DateTime innerFromDate = fromDate;
                // Checks each day from fromDate to toDate inclusive; when fromDate is after toDate
                // there are no days to check and it returns true.
                while(innerFromDate<=toDate)
                {
                    if (!IsFullTimeCardDataLoaded(innerFromDate))
                    {
                        return false;
                    }
                    innerFromDate = innerFromDate.AddDays(1);
                }

                return true;
            }





            public async Task<GenericError> LoadEarlierDays(int thisManyDays)
            {
                DateTime endDate = FindClosestDateNotYetLoaded();

                // The range ends on the nearest unloaded day at or before today and spans
                // thisManyDays days inclusive; for 7 with today unloaded, it runs from today minus
                // 6 to today.
                DateTime startDate = endDate.AddDays((thisManyDays - 1)*-1);
                return await this.ForceLoadWorkDateRange(startDate, endDate);
            }

            private DateTime FindClosestDateNotYetLoaded()
            {
                DateTime result = DatePeriodHelper.Today();

                while(IsFullTimeCardDataLoaded(result))
                {
                    result = result.AddDays(-1);
                }

                return result;
            }


            public PeriodInfo FindLoadedPeriod()
            {
                // Returns null when today is not loaded, so a period is reported only around
                // today.
                if (!IsFullTimeCardDataLoaded(DatePeriodHelper.Today()))
                {
                    return null;
                }

                DateTime firstDate = DatePeriodHelper.Today();
                DateTime secondDate = DatePeriodHelper.Today();

                // Both loops step before testing, so FromDate and ToDate are the first unloaded
                // day on each side, one day beyond the loaded run. Example: if days today-2 to
                // today+1 are loaded, the result is today-3 and today+2.
                do
                {
                    firstDate = firstDate.AddDays(-1);
                }
                while (IsFullTimeCardDataLoaded(firstDate));

                do
                {
                    secondDate = secondDate.AddDays(1);
                }
                while (IsFullTimeCardDataLoaded(secondDate));

                return new PeriodInfo()
                {
                    FromDate = firstDate,
                    ToDate = secondDate
                };
            }





            public string CurrentTimerId
            {
                get => _currentTimerId;
                set
                {
                    // The new timer's entry is flagged before the previous one is cleared; an id
                    // with no entry in TimeEntries flags nothing.
                    if (_currentTimerId != value)
                    {
                        string previousTimerId = _currentTimerId;
                        _currentTimerId = value;
                        TimeEntryModelWrapper w = TimeEntries.GetValueOrDefault(_currentTimerId);
                        if (w != null) w.TimeEntry.IsCurrentTimer = true;

                        if (!string.IsNullOrWhiteSpace(previousTimerId))
                        {
                            w = TimeEntries.GetValueOrDefault(previousTimerId);
                            if (w != null) w.TimeEntry.IsCurrentTimer = false;
                        }
                    }
                }
            }


            public void SaveTimeCardDefaults(TimeEntryModel basedOnThisEntry)
            {
                // The matter service is told about the matter only when the entry has one; both
                // default providers are updated either way.
                if (!string.IsNullOrWhiteSpace(basedOnThisEntry.MatterId))
                {
                    _matterService.SetTopMatterSuggestion(basedOnThisEntry.MatterId);
                }
                _defaultMatterProvider?.UpdateDefaultValues(basedOnThisEntry);
                _defaultWorkDateProvider?.UpdateDefaultValues(basedOnThisEntry);
            }


        #endregion // Exposed Methods



        #region Server Calls

            private async Task<GenericError> ForceLoadWorkDateRange(DateTime fromDate, DateTime toDate)
            {
                // Entries are requested with matter information and all cloud entries; timers are
                // requested over the same formatted date strings.
                Request_GetTimeEntries request = new Request_GetTimeEntries();

                request.Period = new TimePeriod()
                {
                    FromDate = iTimeKeepUtils.FormatDateOnly(fromDate),
                    ToDate = iTimeKeepUtils.FormatDateOnly(toDate)
                };
                request.IncludeMatterInformation = true;
                request.IncludeAllCloudEntries = true;

                var result = await _alvatiaWebApiService.GetTimeEntries(request);


                var timersresult = await _alvatiaWebApiService.GetTimers(new Request_GetTimers()
                {
                    FromDate = request.Period.FromDate,
                    ToDate = request.Period.ToDate
                });


                // Only the time entry response is checked; on an error its status is returned
                // before anything in TimeEntries changes.
                if (result.Status.ErrorCode != "OK")
                {
                    return result.Status;
                }


                // We don't use deleteprevious... because we may use these results for more than one call to this method, and the
                // delete should only happen once

                for (DateTime d = fromDate; d <= toDate; d = d.AddDays(1))
                {
                    // Each requested day's collection is removed so the server results rebuild it,
                    // and then entries left without a day are removed.
                    TimeEntries.DeleteWorkDateCollection(d);
                }

                TimeEntries.DeleteDanglingTimeEntries();


                foreach (TimeEntry t in result.Response.TheTimeEntries)
                {
                    TimeEntryModelWrapper existing = TimeEntries.GetValueOrDefault(t.TimeEntryId);
                    if (existing == null)
                    {
                        // Unknown ids are added as new models, while known ones are refreshed in
                        // place through RefreshEntryWithNewDataAndNotify, keeping the same model
                        // object.
                        TimeEntries.Add(TimeEntryModel.NewFromEntry(t));
                    }
                    else
                    {
                        existing.TimeEntry.RefreshEntryWithNewDataAndNotify(t, false);
                    }
                }





                // From the timers response, only entries with Template status are merged. A new
                // template that IsUnStartedTemplate is not added, but an already known one is
                // still refreshed.
                foreach (TimeEntry t in timersresult.TheTimeEntries.Where(x => x.Metadata.Status == "Template"))
                {
                    TimeEntryModelWrapper existing = TimeEntries.GetValueOrDefault(t.TimeEntryId);
                    if (existing == null)
                    {
                        TimeEntryModel newModel = TimeEntryModel.NewFromEntry(t);

                        if (!newModel.IsUnStartedTemplate)
                        {
                            TimeEntries.Add(newModel);
                        }
                    }
                    else
                    {
                        existing.TimeEntry.RefreshEntryWithNewDataAndNotify(t, false);
                    }
                }

                for (DateTime d = fromDate; d <= toDate; d = d.AddDays(1))
                {
                    // Days are flagged as loaded only after the merge, so an error status returned
                    // above leaves them unflagged.
                    SetFullTimeCardDataLoaded(d);
                }


                // Ensure one and only one timer is the current one
                this.FindLastStartedTimer();


                foreach (Matter m in result.Response.TheMatters)
                {
                    _matterService.Matters.AddOrUpdate(m.MatterId, m);
                }


                // The OCG service gets a snapshot list of every entry in the collection, not only
                // the days just loaded.
                _ocgService.UpdateOcgStatusTimeEntries(TimeEntries.Select(x=>x).ToList());

                return result.Status;
            }





            private void FindLastStartedTimer()
            {
                // Takes the first entry with a running timer, in collection order; if there is
                // none, CurrentTimerId is left as it was.
                TimeEntryModel trueTimer = TimeEntries.FirstOrDefault(t => t.IsTimerRunning);
                if (trueTimer == null)
                {
                    return;
                }

                if (trueTimer.TimerStartingTime.HasValue)
                {
                    // Calls RunTimer with the recorded starting time, when one is set, before the
                    // entry becomes the current timer.
                    trueTimer.RunTimer(trueTimer.TimerStartingTime.Value);
                }
                this.CurrentTimerId = trueTimer.TimeEntryId;
            }


        #endregion // Server Calls


    }
}
