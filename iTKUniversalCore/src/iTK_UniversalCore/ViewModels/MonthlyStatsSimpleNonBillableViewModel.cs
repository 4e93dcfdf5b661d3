/*
 * Shows the current month's work stats as either all time or missing time on one page. When the
 * view loads, it subscribes to two messenger messages, fetches the stats ordering and loads the
 * month into MonthlyStats, sorted newest date first. StatsBreakdown picks GetAllTime or
 * GetMissingTime, and each of these builds a grouping from MonthlyStats and caches it. ReloadMonth
 * and RefreshDateStats clear both caches and raise a StatsBreakdown change, so the binding
 * rebuilds only the grouping it shows. The missing-time view needs a daily goal above zero, and
 * Dispose removes the subscriptions made in OnViewLoaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.Services;

namespace iTK_UniversalCore.ViewModels
{   
    /// <summary>
    /// The View Model for the calendar page
    /// </summary>
    public class MonthlyStatsSimpleNonBillableViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor fills these once: a service passed in is used, and a null one is
        /// resolved from Factory.
        /// </summary>
        private readonly IUserService _userService;
        private readonly ICalendarService _calendarService;
        private readonly IMessengerService _messengerService;
        private readonly ITimeEntriesService _timeEntriesService;
        private readonly IPropertyService _propertyService;
        private readonly ITimeKeepLogger _timeKeepLogger;
        
        /// <summary>
        /// Commands
        /// </summary>
        public IAsyncCommand ShowCalendarCommand { get; private set; }
        public IAsyncCommand ShowMissingTimeCommand { get; private set; }
        public AsyncCommand AddDefaultTimeCardCommand { get; private set; }
        public AsyncCommand<object> AddTimeEntryToCalendarDateCommand { get; private set; }
        public AsyncCommand<StatsItem> NavigateToTimeEntriesCommand { get; private set; }

        /// <summary>
        /// Local fields
        /// </summary>
        protected WorkStatsOrder StatsOrdered;
        /// <summary>
        /// Null until the first load and again after Dispose; GetAllTime and GetMissingTime return
        /// an empty sequence in that state.
        /// </summary>
        protected IEnumerable<WorkStatModel> MonthlyStats;
        /// <summary>
        /// AllTime and MissingTime are lazily built caches, and null means "rebuild on next read".
        /// Any change to MonthlyStats has to null both of them, or StatsBreakdown keeps returning
        /// stale groupings.
        /// </summary>
        protected IEnumerable<StatsItemGrouped> AllTime;
        protected IEnumerable<StatsItemGrouped> MissingTime;
        /// <summary>
        /// isCalendarLoaded and isMissingTimeLoaded make each tracking event fire at most once per
        /// instance, however often the caches are rebuilt.
        /// </summary>
        private bool isCalendarLoaded;
        private bool isMissingTimeLoaded;
        private bool _showingAllTime;

        //What data are we allowed to use? is this a customer live-data or customer demo-data? The result will be read-only across all views.
        private bool LegacyData { get; }

        //To toggle between showing all time and or missing time on one page, from the sliding menu
        public bool ShowingAllTime
        {
            get { return _showingAllTime; }
            set
            {
                // Changing this alone does not rebuild the page: the toggle handlers raise the
                // StatsBreakdown change themselves after setting it.
                SetValue(ref _showingAllTime, value);
            }
        }


        /// <summary>
        /// Single view for either All Time Stats or Missing Stats
        /// </summary>
        /// <param name="showLegacyData"></param>
        /// <param name="isMissingTime"></param>
        /// <param name="calendarDrillDownActive"></param>
        /// <param name="monthToLoad"></param>
        /// <param name="timeEntriesService"></param>
        /// <param name="messengerService"></param>
        /// <param name="userService"></param>
        /// <param name="calendarService"></param>
        /// <param name="propertyService"></param>
        public MonthlyStatsSimpleNonBillableViewModel(bool showLegacyData,
            bool isMissingTime = false,
            bool calendarDrillDownActive = true,
            string monthToLoad = "",
            ITimeEntriesService timeEntriesService = null,
            IMessengerService messengerService = null,
            IUserService userService = null,
            ICalendarService calendarService = null,
            IPropertyService propertyService = null) : base("MonthlyStats")

        {
            // Optional parameters default to null, so callers that pass nothing get
            // Factory-resolved services.
            _timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _calendarService = calendarService ?? Factory.Resolve<ICalendarService>();
            _userService = userService ?? Factory.Resolve<IUserService>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            // The logger has no parameter and is always resolved from Factory.
            _timeKeepLogger = Factory.Resolve<ITimeKeepLogger>();

            //Commands
            ShowCalendarCommand = new AsyncCommand(ShowCalendarHandler, "ShowCalendarCommand", this);
            ShowMissingTimeCommand = new AsyncCommand(ShowMissingTimeHandler, "ShowMissingTimeCommand", this);
            AddDefaultTimeCardCommand = new AsyncCommand(AddDefaultTimeCardHandler, "AddDefaultTimeCardHandler", this);
            AddTimeEntryToCalendarDateCommand = new AsyncCommand<object>(AddTimeEntryToCalendarDateHandler, "AddTimeEntryToCalendarDateHandler", this);
            NavigateToTimeEntriesCommand = new AsyncCommand<StatsItem>(NavigateToTimeEntriesHandler, "NavigateToTimeEntriesCommand", this);

            LegacyData = showLegacyData;
            // The default isMissingTime of false opens the page in all-time mode; passing true
            // starts it on missing time.
            ShowingAllTime = !isMissingTime;
            // Passed through to every ToStatsItemGrouped call in GetAllTime and GetMissingTime.
            CalendarDrillDownActive = calendarDrillDownActive;

        }//Constructor

        public virtual string MonthLabel
        {
            // Full month name of today in the current culture, for example "March" in English; it
            // is virtual so a subclass can label a different month.
            get { return DateTime.Today.ToString("MMMM"); }
        }
        public bool CalendarDrillDownActive { get; private set; }


        /// <summary>
        /// Event Handlers when this ViewModel has been triggered
        /// </summary>
        /// <returns></returns>
        protected override async Task OnViewLoaded() //Inherited
        {            
            // A "RefreshStatsInCalendar" message refreshes only the sent entry's work date, while
            // "TIMEENTRY_DELETED" reloads the whole month. Both are keyed on this instance and are
            // removed in Dispose.
            _messengerService.Subscribe<TimeEntryModel>(this, "RefreshStatsInCalendar", async sender => await RefreshDateStats(sender.WorkDateAsDate));
            _messengerService.Subscribe<string>(this, "TIMEENTRY_DELETED", async sender => await RefreshData(true));

            // StatsOrdered must be fetched before ReloadMonth, because the groupings built after
            // the reload pass it to ToStatsItemGrouped.
            StatsOrdered = await _calendarService.GetWorkStatsOrdered();
            await ReloadMonth();

        }//View Loaded

        private async Task NavigateToTimeEntriesHandler(StatsItem arg)
        {
            // A date with at least one time entry opens that day's entry list, with the same date
            // as start and end. A date that is missing from MonthlyStats or has zero entries falls
            // through to adding a new entry for that date.
            var targetData = MonthlyStats.FirstOrDefault(x => x.Date == arg.Date);
            if (targetData != null && targetData.TimeEntryCount > 0)
            {
                await ViewManager.PushView(new TimeEntriesViewModel("Time Entries", ShowingAllTime ? "Calendar" : "Missing Time", arg.Date, arg.Date, TimeEntryType.Calendar, ShowingAllTime ? "Calendar" : "MissingTime"));
            }
            else
            {

                // The StatsItem is passed as object; AddTimeEntryToCalendarDateHandler casts it
                // back to read its Date.
                await AddTimeEntryToCalendarDateHandler(arg);

            }//else
        }//NavigateToTimeEntriesHandler

        private async Task RefreshData(bool forceUpdate)
        {
            // The deletion subscription always passes true, so every deletion reloads the full
            // month.
            if (forceUpdate)
            {
                await ReloadMonth();
            }//if
        }//RefreshData

        private async Task AddDefaultTimeCardHandler()
        {
            // Passes no date, unlike AddTimeEntryToCalendarDateHandler; the source string follows
            // the current mode.
            await ViewManager.PushViewAddNewTimeEntry(null, ShowingAllTime ? "Calendar" : "MissingTime", false);
        }//AddDefaultTimeCardHandler

        private async Task AddTimeEntryToCalendarDateHandler(object arg)
        {
            // Uses an as-cast, so an argument that is not a StatsItem gives a null date instead of
            // throwing.
            var statsItem = arg as StatsItem;
            await ViewManager.PushViewAddNewTimeEntry(statsItem?.Date, ShowingAllTime ? "Calendar" : "MissingTime", false);
        }//AddTimeEntryToCalendarDateHandler

        public Task ShowCalendarHandler()
        {
            // No data is fetched here: switching back only picks the cached or lazily built
            // all-time grouping. If all time is already showing, nothing changes.
            var updateStats = !ShowingAllTime;
            if (updateStats) //only refresh the data if it's actively showing the wrong stats.
            {
                ShowingAllTime = true;
                OnPropertyChanged(nameof(StatsBreakdown));
            }

            return Task.CompletedTask;

        }//ShowCalendarHandler

        public async Task ShowMissingTimeHandler()
        {
            // Missing time is already showing, so there is nothing to switch.
            if (!ShowingAllTime)
            {
                return;
            }

            // Without a goal, a two-button modal is shown. "Yes" switches to missing time and
            // opens the goal picker, while "Maybe Later" leaves the mode unchanged.
            if (!IsDailyGoalSetup()) //Keep it simple, 2 button pop up there for setting the daily goal
            {
                await ViewManager.OpenModalView(ModalFactory.TwoButtons("Missing Time",
                    "To find missing time you must setup a daily goal. Do you want to do this now?",
                    "Yes",
                    "Maybe Later",
                    async () =>
                    {
                        ShowingAllTime = false;
                        await SetNewDailyGoal();
                    }));

                return;

            }//if

            ShowingAllTime = false;
            OnPropertyChanged(nameof(StatsBreakdown));
        }//ShowMissingTimeHandler

        private bool IsDailyGoalSetup()
        {
            // Zero or a negative value counts as no goal.
            return _userService.DailyWorkHours > 0;
        }//IsDailyGoalSetup


        private async Task SetNewDailyGoal()
        {
            await ViewManager.PushView(new SelectValueViewModel(
                SelectSettingsUtils.FromWorkHours(_userService.DailyWorkHours, "Daily Goal",
                    async (value) =>
                    {
                        // Picking the current value returns without saving, invalidating or
                        // reloading.
                        if (value == _userService.DailyWorkHours)
                        {
                            return;
                        }//if

                        await _userService.SetDailyWorkHours(value, true);

                        // The calendar service data is invalidated after the new goal is saved, so
                        // the ReloadMonth that follows fetches stats again instead of reusing
                        // earlier results.
                        _calendarService.InvalidateAllData();

                        await ReloadMonth();

                    })));

        }//SetNewDailyGoal



        protected virtual async Task ReloadMonth()
        {
            // StartWatch and StopWatch use matching keys to time the whole reload, including the
            // busy indicator.
            _timeKeepLogger.StartWatch("ReloadMonth", "ReloadMonth", "");

            RequestBusyIndicator(true, "Loading Data");
            // Both caches are cleared before loading, so the StatsBreakdown change raised below
            // rebuilds from the new MonthlyStats.
            AllTime = null;
            MissingTime = null;
            await LoadMonthStats();
            OnPropertyChanged(nameof(StatsBreakdown));
            RequestBusyIndicator(false);

            _timeKeepLogger.StopWatch("ReloadMonth", "ReloadMonth", "");
        }//ReloadMonth

        /// <summary>
        /// Data binding for the page to display the current calendar month.
        /// </summary>
        public IEnumerable<StatsItemGrouped> StatsBreakdown
        {
            // Evaluated on every read, which stays cheap because both branches return their cache
            // once it is built.
            get { return ShowingAllTime ? GetAllTime() : GetMissingTime(); }
        }

        /// <summary>
        /// Every unique date that has TimeEntry data available
        /// </summary>
        /// <returns></returns>

        private async Task LoadMonthStats()
        {
            // The period is the current month's range from DatePeriodHelper, passed with the
            // "Month" label.
            var period = DatePeriodHelper.GetCurrentMonth();
            var result = await _calendarService.GetWorkStatsPeriod(period.FromDate, period.ToDate, "Month");


            // A null or empty result becomes an empty list, so MonthlyStats is non-null after any
            // completed load; the order is newest date first.
            MonthlyStats = result != null && result.Any() ?
                result.OrderByDescending(x => (x.Date)) : new List<WorkStatModel>();
            
        }//LoadMonthStats
        
        /// <summary>
        /// Will give the calender month's every day will HoursWorked and PercentageWorked of HoursWorked given existing TimeEntries
        /// </summary>
        /// <returns></returns>
        private IEnumerable<StatsItemGrouped> GetAllTime()
        {
            if (AllTime != null) //Don't keep going back & forth and calling the group to stats item if we don't have to
            {
                return AllTime;
            }


            if (MonthlyStats == null)
            {
                return Enumerable.Empty<StatsItemGrouped>();
            }

            // The released/unreleased setting applies only to all time; GetMissingTime always
            // passes false.
            var showReleased = _propertyService.DisplayReleasedUnreleasedTime();
            // The anchor is day 1 of today's month, so any day in a month yields that month's
            // first day. Here the second argument is false, and GetMissingTime passes true with
            // the same anchor.
            AllTime = MonthlyStats.ToStatsItemGrouped(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), false, LegacyData, showReleased, StatsOrdered, CalendarDrillDownActive);

            if (isCalendarLoaded)
            {
                return AllTime;
            }//if

            // Tracked only on the first build, not on rebuilds after reloads or per-date
            // refreshes.
            TrackCustomEvents.CalendarLoaded(EventTracker);
            isCalendarLoaded = true;

            return AllTime;
        }//GetAllTime

        private IEnumerable<StatsItemGrouped> GetMissingTime()
        {
            if (MissingTime != null)
            {
                return MissingTime;
            }//if

            if (MonthlyStats == null)
            {
                return Enumerable.Empty<StatsItemGrouped>();
            }//if            

            MissingTime = MonthlyStats.ToStatsItemGrouped(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), true, LegacyData, false, StatsOrdered, CalendarDrillDownActive);

            if (isMissingTimeLoaded)
            {
                return MissingTime;
            }//if

            TrackCustomEvents.MissingTimeLoaded(EventTracker);
            isMissingTimeLoaded = true;

            return MissingTime;
        }//GetMissingTime

        private async Task RefreshDateStats(DateTime date)
        {
            // Nothing has loaded yet, or the model is disposed, so there is nothing to patch.
            if (MonthlyStats is null)
            {
                return;
            }//if

            var tempList = MonthlyStats.ToList();
            // The ordering is fetched again, because the rebuilt groupings will use it.
            StatsOrdered = await _calendarService.GetWorkStatsOrdered();

            // Queries a one-day window from the date to the next day. A null or empty result
            // returns early and leaves MonthlyStats and both caches untouched.
            var newStats = await _calendarService.GetWorkStatsPeriod(date, date.AddDays(1), "");
            if (newStats.IsNullOrEmpty())
            {
                return;
            }//if

            AllTime = null;
            MissingTime = null;

            foreach (var stat in newStats)
            {
                // Stats are replaced by date rather than appended, so duplicates do not pile up.
                // For example, if the list holds the 5th and 6th and only the 5th comes back, the
                // 5th is swapped and the 6th kept.
                tempList.RemoveAll(x => x.Date == stat.Date);
            }

            tempList.AddRange(newStats);
            // The list is sorted again, newest first, so it matches the order LoadMonthStats
            // produces.
            MonthlyStats = tempList.OrderByDescending(x => (x.Date));
            OnPropertyChanged(nameof(StatsBreakdown));
        }//RefreshDateStats

        /// <summary>
        /// Event Handlers when this View Model is closed.
        /// </summary>
        public override void Dispose() //Inherited
        {
            // Disposes the time entries service, then nulls the data so any later getter returns
            // empty, and removes both subscriptions from OnViewLoaded before base cleanup.
            _timeEntriesService.Dispose();

            MonthlyStats = null;
            AllTime = null;
            MissingTime = null;

            _messengerService.Unsubscribe<TimeEntryModel>(this, "RefreshStatsInCalendar");
            _messengerService.Unsubscribe<string>(this, "TIMEENTRY_DELETED");
            base.Dispose();
        }//Dispose
    }//MonthlyStatsSimpleNonBillableViewModel



}//namespace
