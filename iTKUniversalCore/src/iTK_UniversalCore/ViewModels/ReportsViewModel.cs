/*
 * Drives a reports screen that shows work-hour summary boxes, an attention-required section and a
 * stacked bar chart for one week, month or year at a time. The constructor fills in any services
 * not passed to it, picks the current period via SetDates and can step back one period. After
 * that, FromDate, _ToDate and ChartTypeToLoad are the shared state that LoadData, the navigation
 * and chart-type commands and the drill-down handlers all read. LoadData fetches statistics for
 * the selected period plus the one before it, so the summary can compare the two, while the
 * attention section and the chart use only the selected period. Messenger subscriptions made on
 * each appearance reload the data after edits or deletions, and Dispose removes them.
 */
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'ReportsViewModel.ChangeChartType(string)' is unsupported on:
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Charts;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
namespace iTK_UniversalCore.ViewModels
{
    public class ReportsViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Opens the worked-hours list for the current FromDate.._ToDate range; it and the other
        /// commands below are created in InitCommands, which the constructor runs before any dates
        /// are set.
        /// </summary>
        public IAsyncCommand<ReportBoxViewModel> WorkedHoursCommand { get; private set; }
        public IAsyncCommand<ReportBoxViewModel> ErrorsHoursCommand { get; private set; }
        public IAsyncCommand<ReportBoxViewModel> IncompleteHoursCommand { get; private set; }
        public IAsyncCommand TimeScoreCommand { get; private set; }
        public IAsyncCommand<ReportBoxViewModel> NavigateToCalendarCommand { get; private set; }
        public IAsyncCommand LoadReportForwardCommand { get; private set; }
        public IAsyncCommand LoadReportBackwardCommand { get; private set; }
        /// <summary>
        /// Takes the period as a string, which ChangeChartType converts with ToPeriodString before
        /// comparing it with ChartTypeToLoad.
        /// </summary>
        public IAsyncCommand<string> ChangeChartTypeCommand { get; private set; }
        /// <summary>
        /// First day of the displayed period; ReportStateNavigation reads and moves it through its
        /// backing field, and the report title is always derived from it.
        /// </summary>
        private DateTime _FromDate;
        public DateTime FromDate
        {
            get => _FromDate;
            set => SetValue(ref _FromDate, value);
        }
        private string _ReportTitle;
        public string ReportTitle
        {
            get => _ReportTitle;
            set => SetValue(ref _ReportTitle, value);
        }
        /// <summary>
        /// Backing field for ChartTypeToLoad, the period mode (week, month or year) that every
        /// load, navigation step and drill-down uses.
        /// </summary>
        private PeriodMode _notset;
        public PeriodMode ChartTypeToLoad
        {
            get
            {
                return _notset;
            }
            // Assigns the field directly and raises a change notification on every set.
            set
            {
                _notset = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Chart built by LoadData from the selected period's work stats only; it is replaced on
        /// each successful load.
        /// </summary>
        private StackBarChart _WorkStatChart;
        public StackBarChart WorkStatChart
        {
            get => _WorkStatChart;
            set => SetValue(ref _WorkStatChart, value);
        }
        /// <summary>
        /// Six summary boxes, rebuilt as a new list on every load, so bindings see a fresh
        /// reference rather than an in-place change.
        /// </summary>
        private List<ReportBoxViewModel> _Summary;
        public List<ReportBoxViewModel> Summary
        {
            get => _Summary;
            set => SetValue(ref _Summary, value);
        }
        private List<ReportBoxViewModel> _AttentionRequired;
        public List<ReportBoxViewModel> AttentionRequired
        {
            get => _AttentionRequired;
            set => SetValue(ref _AttentionRequired, value);
        }

        /// <summary>
        /// Set to false when the chart type changes, since SetDates lands on the current period,
        /// and set to true after any backward step.
        /// </summary>
        private bool _CanForward;

        public bool CanForward
        {
            get => _CanForward;
            set => SetValue(ref _CanForward, value);
        }
        /// <summary>
        /// Cleared for Year mode by LoadAttentionRequired, which also skips rebuilding
        /// AttentionRequired in that mode.
        /// </summary>
        private bool _IsAttentionRequiredSectionVisible = true;

        public bool IsAttentionRequiredSectionVisible
        {
            get => _IsAttentionRequiredSectionVisible;
            set => SetValue(ref _IsAttentionRequiredSectionVisible, value);
        }

        private bool _timeScoreEnabled = true;

        public bool TimeScoreEnabled
        {
            get => _timeScoreEnabled;
            set => SetValue(ref _timeScoreEnabled, value);
        }

        public List<ReportBoxViewModel> ClientHighlights { get; set; }

        public List<ReportBoxViewModel> TaskHighlights { get; set; }

        private readonly ITimekeepingStatsService _timeStatsService;
        private readonly IMessengerService _messengerService;
        private readonly ISkiaService _skiaService;
        private readonly IPropertyService _propertyService;
        /// <summary>
        /// Last day of the displayed period; it has no change notification and is only passed along
        /// to loads and to the views opened from here.
        /// </summary>
        private DateTime _ToDate;
        /// <summary>
        /// First day of the week taken from the culture; it stays at DayOfWeek's default value
        /// (Sunday) when no culture is given, and it drives the week-boundary math in LoadData and
        /// the chart.
        /// </summary>
        private DayOfWeek _dayOfWeek;
        /// <summary>
        /// Becomes true after OnViewLoaded finishes its first load; until then
        /// ExecuteAlwaysOnAppearing forces a reload.
        /// </summary>
        private bool _isDataLoaded;

        #endregion

        #region Constructors
        /// <summary>
        /// Services not supplied are resolved from Factory, so tests can inject substitutes while
        /// normal use passes only the culture.
        /// </summary>
        public ReportsViewModel(CultureInfo cultureInfo, PeriodMode chartType = PeriodMode.Month,
            PeriodDateRanges chartPeriodDateRanges = PeriodDateRanges.Default, 
            IMessengerService messengerService = null, 
            ITimekeepingStatsService timeStatsService = null, 
            ISkiaService skiaService = null,
            IPropertyService propertyService = null) : base("ReportsViewModel")
        {
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _skiaService = skiaService ?? Factory.Resolve<ISkiaService>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _timeStatsService = timeStatsService ?? Factory.Resolve<ITimekeepingStatsService>();

            if (cultureInfo != null)
            {
                _dayOfWeek = cultureInfo.DateTimeFormat.FirstDayOfWeek;
            }

            InitCommands();
            // ChartTypeToLoad must be set before SetDates and any backward step, because
            // ReportStateNavigation chooses its date arithmetic from it.
            ChartTypeToLoad = chartType;
            SetDates(chartType);

            // AddOneMonth starts the screen one period earlier; the step follows ChartTypeToLoad,
            // so in Week mode it moves back seven days, not a month, and it also turns on
            // CanForward.
            if (chartPeriodDateRanges == PeriodDateRanges.AddOneMonth)
            {
                ReportStateNavigation(ReportNavDirection.Backward);
            }

            // Sets the title for the default path; when the backward step ran it has already set
            // the same title.
            ReportTitle = FromDate.GetTimePeriodReportTitle(ChartTypeToLoad);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Each command wraps one private handler; the lambda wrappers only forward the argument to
        /// an awaited handler.
        /// </summary>
        private void InitCommands()
        {
            WorkedHoursCommand = new AsyncCommand<ReportBoxViewModel>(WorkedHoursHandler, "WorkedHoursCommand", this, false);
            ErrorsHoursCommand = new AsyncCommand<ReportBoxViewModel>(ErrorsHoursHandler, "ErrorsHoursCommand", this, false);
            IncompleteHoursCommand = new AsyncCommand<ReportBoxViewModel>(IncompleteHoursHoursHandler, "IncompleteHoursCommand", this, false);
            TimeScoreCommand = new AsyncCommand(TimeScoreHandler, "TimeScoreCommmand", this, false);
            NavigateToCalendarCommand = new AsyncCommand<ReportBoxViewModel>(async (model) => await NavigateToCalendarHandler(model), "NavigateToCalendarCommmand", this, false);
            LoadReportBackwardCommand = new AsyncCommand(async () => await LoadReportBackward(), "LoadReportBackwardCommand", this, false);
            LoadReportForwardCommand = new AsyncCommand(async () => await LoadReportForward(), "LoadReportForwardCommand", this, false);
            ChangeChartTypeCommand = new AsyncCommand<string>(async (string type) => await ChangeChartType(type), "ChangeChartTypeCommand", this, false);
        }

        /// <summary>
        /// The stats service is disposed before the first load, the same step ReloadData takes
        /// before every refresh; the busy indicator surrounds the load and _isDataLoaded is set
        /// only after it returns.
        /// </summary>
        protected override async Task OnViewLoaded()
        {
            _timeStatsService.Dispose();
            RequestBusyIndicator(true, "Loading reports...");
            await LoadData(FromDate, _ToDate, ChartTypeToLoad);
            _isDataLoaded = true;
            RequestBusyIndicator(false);
        }

        public override async Task ExecuteAlwaysOnAppearing()
        {
            _messengerService.Unsubscribe<string>(this, "EDIT_DISSMISED"); //Unsubscribing on allways on-appearing to avoid multiple resubscription uppong multiple pushes and calls to LoadData 
            // A non-empty payload means an edit changed something, so only then is the report
            // reloaded; an empty or null payload leaves it as it is.
            _messengerService.Subscribe<string>(this, "EDIT_DISSMISED", async (modified_data) => { await ReloadData(!string.IsNullOrEmpty(modified_data)); });
            _messengerService.Unsubscribe<string>(this, "TIMEENTRY_DELETED"); //Unsubscribing on allways on-appearing to avoid multiple resubscription uppong multiple pushes and calls to LoadData 
            // Deletions always reload, whatever the payload.
            _messengerService.Subscribe<string>(this, "TIMEENTRY_DELETED", async (modified_data) => { await ReloadData(true); });

            // Covers the case where the view appears before OnViewLoaded has completed a load.
            if (!_isDataLoaded)
            {
                await ReloadData(true);
            }

            await base.ExecuteAlwaysOnAppearing();
        }

        /// <summary>
        /// Loads one period of statistics; on an API failure the error is tracked and shown in a
        /// popup and the earlier Summary, AttentionRequired and chart stay in place, while any
        /// other exception is rethrown to the caller.
        /// </summary>
        private async Task LoadData(DateTime fromDate, DateTime toDate, PeriodMode chartType)
        {
            try
            {
                var timeScoreStats = new TimeScore();
                List<WorkStatModel> workStats = new List<WorkStatModel>();
                // Week-boundary calculations in the Month case use the last weekday of the
                // culture's week, derived from _dayOfWeek.
                DayOfWeek lastDayOfWeek = _dayOfWeek.GetLastDayOfWeek();

                switch (chartType)
                {
                    case PeriodMode.Month:
                        {
                            // The start of this widened range is the earlier of one month before
                            // fromDate and the day after the week that contains fromDate, and the
                            // end is cut back to the end of toDate's week when that comes earlier.
                            var currentMonthStartDate = fromDate.AddMonths(-1) <= fromDate.LastDateOfWeek(lastDayOfWeek).AddDays(1) ? fromDate.AddMonths(-1) : fromDate.LastDateOfWeek(lastDayOfWeek).AddDays(1);
                            var currentMonthEndDate = toDate <= toDate.LastDateOfWeek(lastDayOfWeek) ? toDate : toDate.LastDateOfWeek(lastDayOfWeek);

                            await _timeStatsService.RequestWorkStatsFor(currentMonthStartDate, currentMonthEndDate);

                            timeScoreStats = await _timeStatsService.RequestStatsFor(fromDate, PeriodMode.Month);
                            // Work stats run from one period before fromDate to toDate, so they
                            // hold both the previous and the current period; LoadSummary splits
                            // them at fromDate.
                            workStats = await _timeStatsService.RequestWorkStatsFor(fromDate.AddMonths(-1), toDate);
                            break;
                        }
                    case PeriodMode.Week:
                        timeScoreStats = await _timeStatsService.RequestStatsFor(fromDate, PeriodMode.Week);
                        // For a week, the previous period is the seven days before fromDate.
                        workStats = await _timeStatsService.RequestWorkStatsFor(fromDate.AddDays(-7), toDate);
                        break;
                    case PeriodMode.Year:
                        timeScoreStats = await _timeStatsService.RequestStatsFor(fromDate, PeriodMode.Year);
                        // For a year, the previous period is the full year before fromDate.
                        workStats = await _timeStatsService.RequestWorkStatsFor(fromDate.AddYears(-1), toDate);
                        break;
                }

                // Any other mode skips every request, and the summary is built from an empty list
                // and a new TimeScore.
                LoadSummary(fromDate, workStats, timeScoreStats, chartType);
                // The attention section and the chart keep only dates on or after fromDate, so the
                // previous-period rows added for comparison do not appear in them.
                LoadAttentionRequired(workStats?.Where(x => x.Date >= fromDate), chartType);
                WorkStatChart = workStats.Where(x => x.Date >= fromDate).GetWorkStatChart(chartType, _dayOfWeek, _skiaService);
            }
            catch (ApiCallException apiex)
            {
                EventTracker?.TrackException(apiex);
                await Open_ModalPopupIfError(apiex.APIError);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A false argument does nothing, which lets the edit-dismissed message skip reloading when
        /// nothing changed; unlike the navigation loads, no busy indicator is shown here.
        /// </summary>
        private async Task ReloadData(bool refresh)
        {
            if (refresh)
            {
                _timeStatsService.Dispose();
                await LoadData(FromDate, _ToDate, ChartTypeToLoad);
            }
        }

        /// <summary>
        /// Opens the worked entries for the current range without checking the model's IsClickable
        /// flag, unlike the handlers below.
        /// </summary>
        private Task WorkedHoursHandler(ReportBoxViewModel model)
        {
            return ViewManager.PushView(new TimeEntriesViewModel(title: "Time Entries",
                                                                 subtitle: ReportTitle,
                                                                 fromDate: _FromDate,
                                                                 toDate: _ToDate,
                                                                 type: TimeEntryType.Worked,
                                                                 origin: "Stats"));
        }

        /// <summary>
        /// Opens only when the Errors box is clickable, which LoadAttentionRequired allows only
        /// when error hours are not zero.
        /// </summary>
        private async Task ErrorsHoursHandler(ReportBoxViewModel model)
        {
            if (model.IsClickable)
            {
                await ViewManager.PushView(new TimeEntriesViewModel(title: "Attention required",
                                                                subtitle: ReportTitle,
                                                                fromDate: _FromDate,
                                                                toDate: _ToDate,
                                                                type: TimeEntryType.Errors,
                                                                origin: "Stats"));
            }
        }

        /// <summary>
        /// Same as the errors handler, but lists incomplete entries and depends on the Incomplete
        /// box's clickability.
        /// </summary>
        private async Task IncompleteHoursHoursHandler(ReportBoxViewModel model)
        {
            if (model.IsClickable)
            {
                await ViewManager.PushView(new TimeEntriesViewModel(title: "Attention required",
                                                                    subtitle: ReportTitle,
                                                                    fromDate: _FromDate,
                                                                    toDate: _ToDate,
                                                                    type: TimeEntryType.Incomplete,
                                                                    origin: "Stats"));
            }
        }

        /// <summary>
        /// The Missing Time box is clickable only when missing hours are above zero, so the
        /// calendar opens only when there is something to fill in.
        /// </summary>
        private async Task NavigateToCalendarHandler(ReportBoxViewModel model)
        {
            if (model.IsClickable)
            {
                await ViewManager.ShowCustomCalendarView(FromDate, _ToDate, ChartTypeToLoad, true, "Missing Time");
            }
        }

        /// <summary>
        /// Passes the current range and mode so the time-score report shows the same period as this
        /// screen.
        /// </summary>
        private async Task TimeScoreHandler()
        {
            await ViewManager.PushView(new TimeScoreReportsViewModel(_FromDate, _ToDate, ChartTypeToLoad));
        }

        /// <summary>
        /// Dates and title change before LoadData runs, so the load fetches the period before the
        /// one that was on screen.
        /// </summary>
        private async Task LoadReportBackward()
        {
            RequestBusyIndicator(true, "Loading reports...");
            ReportStateNavigation(ReportNavDirection.Backward);
            await LoadData(FromDate, _ToDate, ChartTypeToLoad);
            RequestBusyIndicator(false);
        }

        private async Task LoadReportForward()
        {
            RequestBusyIndicator(true, "Loading reports...");
            ReportStateNavigation(ReportNavDirection.Forward);
            await LoadData(FromDate, _ToDate, ChartTypeToLoad);
            RequestBusyIndicator(false);
        }

        /// <summary>
        /// Choosing the mode already shown does nothing; otherwise the screen jumps to the current
        /// period of the new mode and reloads it without a busy indicator.
        /// </summary>
        private async Task ChangeChartType(string typeValue)
        {
            PeriodMode type = typeValue.ToPeriodString();
            if (ChartTypeToLoad != type)
            {
                ChartTypeToLoad = type;
                SetDates(type);
                ReportTitle = FromDate.GetTimePeriodReportTitle(ChartTypeToLoad);
                CanForward = false;
                await LoadData(FromDate, _ToDate, type);
            }
        }

        /// <summary>
        /// Sets FromDate and _ToDate to the period containing today; other modes leave both
        /// unchanged.
        /// </summary>
        private void SetDates(PeriodMode type)
        {
            switch (type)
            {
                case PeriodMode.Week:
                    // Week bounds use the first weekday from the property service rather than the
                    // culture-based _dayOfWeek that LoadData uses.
                    DayOfWeek currenctFirstDayOfWeek = _propertyService.DayOfWeekFormat();
                    FromDate = DatePeriodHelper.GetCurrentWeek(currenctFirstDayOfWeek).FromDate;
                    _ToDate = DatePeriodHelper.GetCurrentWeek(currenctFirstDayOfWeek).ToDate;
                    break;
                case PeriodMode.Month:
                    FromDate = DatePeriodHelper.GetCurrentMonth().FromDate;
                    _ToDate = DatePeriodHelper.GetCurrentMonth().ToDate;
                    break;
                case PeriodMode.Year:
                    DateTime today = DateTime.Today;
                    FromDate = new DateTime(today.Year, 1, 1);
                    // Goes one year forward and one day back, so the range ends on the last day of
                    // the same year.
                    _ToDate = FromDate.AddYears(1).AddDays(-1);
                    break;
            }
        }

        /// <summary>
        /// Builds the six summary boxes, comparing rows on or after fromDate (actual) with the
        /// earlier rows (previous).
        /// </summary>
        private void LoadSummary(DateTime fromDate, List<WorkStatModel> workStats, TimeScore timeScoreStats, PeriodMode type)
        {
            var workHoursBillable = workStats.GetWorkStatSummaryFor(x => x.WorkHoursBillable, fromDate);
            var workHoursNonBillable = workStats.GetWorkStatSummaryFor(x => x.WorkHoursNonBillable, fromDate);
            var workHoursTotal = workStats.GetWorkStatSummaryFor(x => x.WorkHoursBillable + x.WorkHoursNonBillable, fromDate);
            // Days are counted only when they have billable or non-billable hours, so days without
            // logged work do not pull the daily averages down.
            int dailyActualCount = workStats != null ? workStats.Count(x => x.Date >= fromDate && (x.WorkHoursBillable > 0 || x.WorkHoursNonBillable > 0)) : 0;
            int dailyPreviousCount = workStats != null ? workStats.Count(x => x.Date < fromDate && (x.WorkHoursBillable > 0 || x.WorkHoursNonBillable > 0)) : 0;
            // Example: 40 actual hours over 5 worked days gives 8; with no worked days the average
            // is 0 rather than a division by zero.
            var dailyWorkHoursActual = dailyActualCount > 0 ? workHoursTotal.Actual / dailyActualCount : 0;
            var dailyWorkHoursPrevious = dailyPreviousCount > 0 ? workHoursTotal.Previous / dailyPreviousCount : 0;
            decimal dailyWorkHoursDifferencePercentage = dailyWorkHoursActual.CalculateDifferencePercentageWith(dailyWorkHoursPrevious);
            var dailyNonBillableActual = dailyActualCount > 0 ? workHoursNonBillable.Actual / dailyActualCount : 0;
            var dailyNonBillablePrevious = dailyPreviousCount > 0 ? workHoursNonBillable.Previous / dailyPreviousCount : 0;
            var dailyNonBillaleDifferencePercentage = dailyNonBillableActual.CalculateDifferencePercentageWith(dailyNonBillablePrevious);
            // An empty current score shows as "-", and that same text is what gets parsed for the
            // percentage difference.
            var scoreActual = timeScoreStats.Current.ScoreInfoAverage.TimeScore.IsNullOrEmpty() ? "-" : timeScoreStats.Current.ScoreInfoAverage.TimeScore;
            var scorePrevious = timeScoreStats.Previous.ScoreInfoAverage.TimeScore;
            var tsPctDiff = scoreActual.ParseNoteToFloat().CalculateDifferencePercentageWith(scorePrevious.ParseNoteToFloat());
            var hasTimeScore = timeScoreStats.HasTimeScores();
            Summary = new List<ReportBoxViewModel>()
            {
                 new ReportBoxViewModel(BoxViewModelType.Other)
                {
                    Title =  "Work hours".ToUpper(),
                    ValueText = workHoursTotal.Actual.ToHours(),
                    Value =  workHoursTotal.Actual,
                    isHourValue = true,
                    Percentage = workHoursTotal.Percentage,
                    IndicatorText = workHoursTotal.Previous > 0 ? workHoursTotal.Percentage.ToPercentage() : "",
                    IsClickable = type != PeriodMode.Year
                },
                new ReportBoxViewModel(BoxViewModelType.Other)
                {
                    Title = "Timescore™".ToUpper(),
                    ValueText = scoreActual,
                    Percentage = tsPctDiff,
                    IndicatorText = "Previously (" + scorePrevious +")",
                    IsClickable = _propertyService.AllowTimeScoreInformation() && hasTimeScore
                },

                new ReportBoxViewModel(BoxViewModelType.Other)
                {
                    Title = "Billable".ToUpper(),
                    ValueText = workHoursBillable.Actual.ToHours(),
                    Value =  workHoursBillable.Actual,
                    isHourValue = true,
                    Percentage = workHoursBillable.Percentage,
                    IndicatorText = workHoursBillable.Previous > 0 ? workHoursBillable.Percentage.ToPercentage() : "",
                    IsClickable = false
                },
                new ReportBoxViewModel(BoxViewModelType.Other)
                {
                    Title = "Non-billable".ToUpper(),
                    ValueText = workHoursNonBillable.Actual.ToHours(),
                    Value =  workHoursNonBillable.Actual,
                    isHourValue = true,
                    Percentage = workHoursNonBillable.Percentage,
                    IndicatorText = workHoursNonBillable.Previous > 0 ? workHoursNonBillable.Percentage.ToPercentage() : "",
                    IsClickable = false
                },
                new ReportBoxViewModel(BoxViewModelType.Other)
                {
                    Title = "Daily load (average)".ToUpper(),
                    ValueText = dailyWorkHoursActual.ToHours(),
                    Value = dailyWorkHoursActual,
                    isHourValue = true,
                    Percentage = dailyWorkHoursDifferencePercentage,
                    IndicatorText = dailyWorkHoursPrevious > 0 ? dailyWorkHoursDifferencePercentage.ToPercentage() : "",
                    IsClickable = false
                },
                new ReportBoxViewModel(BoxViewModelType.Other)
                {
                    Title = "Non-billable load".ToUpper(),
                    ValueText = dailyNonBillableActual.ToHours(),
                    Value = dailyNonBillableActual,
                    isHourValue = true,
                    Percentage = dailyNonBillaleDifferencePercentage,
                    IndicatorText = dailyNonBillablePrevious > 0 ? dailyNonBillaleDifferencePercentage.ToPercentage() : "",
                    IsClickable = false
                }
            };
        }

        /// <summary>
        /// Shows the section for Week and Month and builds its three boxes; in Year mode it only
        /// hides the section.
        /// </summary>
        private void LoadAttentionRequired(IEnumerable<WorkStatModel> workStats, PeriodMode type)
        {
            IsAttentionRequiredSectionVisible = type != PeriodMode.Year;
            if (type != PeriodMode.Year)
            {
                // Only goal hours up to today count, so future days in the current period are not
                // reported as missing.
                var workHoursGoalTotal = workStats != null ? workStats.Where(x => x.Date <= DateTime.Today).Sum(x => x.WorkHoursGoal) : 0;
                var workHoursBillableTotal = workStats != null ? workStats.Sum(x => x.WorkHoursBillable) : 0;
                var workHoursNonBillable = workStats != null ? workStats.Sum(x => x.WorkHoursNonBillable) : 0;
                var workHoursErrors = workStats != null ? workStats.Sum(x => x.WorkHoursError) : 0;
                var workHoursIncomplete = workStats != null ? workStats.Sum(x => x.WorkHoursIncomplete) : 0;
                // Example: a goal of 40 hours with 20 billable, 5 non-billable, 3 error and 2
                // incomplete hours gives 10 missing hours; hours logged beyond the goal would make
                // this negative, which the next step turns into 0.
                var hoursMissing = workHoursGoalTotal - (workHoursBillableTotal + workHoursNonBillable + workHoursErrors + workHoursIncomplete);

                if (hoursMissing < 0)
                {
                    hoursMissing = 0;
                }
                AttentionRequired = new List<ReportBoxViewModel>()
                {
                    new ReportBoxViewModel(BoxViewModelType.AttentionRequired)
                    {
                        Title = "Missing Time".ToUpper(),
                        ValueText = hoursMissing < 0 ? "0.00 hrs" :  hoursMissing.ToHours() + " \tFIX",
                        Value = hoursMissing,
                        IsClickable = hoursMissing > 0
                    },
                    new ReportBoxViewModel(BoxViewModelType.AttentionRequired)
                    {
                        Title = "Errors".ToUpper(),
                        ValueText = workHoursErrors > 0 ? workHoursErrors.ToHours() + " \tFIX" : workHoursErrors.ToHours(),
                        Value = workHoursErrors,
                        IsClickable = workHoursErrors != 0
                    },
                    new ReportBoxViewModel(BoxViewModelType.AttentionRequired)
                    {
                        Title = "Incomplete".ToUpper(),
                        ValueText = workHoursIncomplete > 0 ? workHoursIncomplete.ToHours() + " \tFIX" : workHoursIncomplete.ToHours(),
                        Value = workHoursIncomplete,
                        IsClickable = workHoursIncomplete != 0
                    }
                };
            }
        }

        /// <summary>
        /// Moves the displayed range by one period of ChartTypeToLoad; each new _ToDate is computed
        /// from the old _FromDate before FromDate is reassigned, so the order of these assignments
        /// matters.
        /// </summary>
        private void ReportStateNavigation(ReportNavDirection direction)
        {
            switch (direction)
            {
                case ReportNavDirection.Forward:
                    switch (ChartTypeToLoad)
                    {
                        case PeriodMode.Week:
                            // From a week starting on day D, _ToDate becomes D+13 and FromDate
                            // D+7, giving the seven days D+7..D+13.
                            _ToDate = _FromDate.AddDays(13);
                            FromDate = _FromDate.AddDays(7);
                            break;

                        case PeriodMode.Month:
                            // From the first of a month, this gives the first and last day of the
                            // next month.
                            _ToDate = _FromDate.AddMonths(2).AddDays(-1);
                            FromDate = _FromDate.AddMonths(1);
                            break;
                        case PeriodMode.Year:
                            _ToDate = _FromDate.AddYears(2).AddDays(-1);
                            FromDate = _FromDate.AddYears(1);
                            break;
                    }

                    // Forward stays enabled only while the new period ends before today, so the
                    // current period is the last one reachable.
                    CanForward = _ToDate < DateTime.Today;
                    break;

                case ReportNavDirection.Backward:
                    
                    // The new period always ends the day before the old FromDate, whatever the
                    // mode.
                    _ToDate = _FromDate.AddDays(-1);

                    switch (ChartTypeToLoad)
                    {
                        case PeriodMode.Week:
                            FromDate = _FromDate.AddDays(-7);
                            break;

                        case PeriodMode.Month:
                            FromDate = _FromDate.AddMonths(-1);
                            break;

                        case PeriodMode.Year:
                            FromDate = _FromDate.AddYears(-1);
                            break;
                    }

                    // Any backward step leaves a later period to return to.
                    CanForward = true;
                    break;
            }

            // Keeps the title in step with the new FromDate for every direction and mode.
            ReportTitle = FromDate.GetTimePeriodReportTitle(ChartTypeToLoad);
        }

        /// <summary>
        /// Disposes the time-entries service resolved from Factory and removes both subscriptions;
        /// this instance unsubscribes from EDIT_DISSMISED before sending it with a non-empty
        /// payload, so its own handler is no longer registered when the message goes out, while
        /// other subscribers to that message receive it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Factory.Resolve<ITimeEntriesService>().Dispose();
            _messengerService.Unsubscribe<string>(this, "EDIT_DISSMISED");
            _messengerService.Send("EDIT_DISSMISED", "EDIT_DISSMISED");
            _messengerService.Unsubscribe<string>(this, "TIMEENTRY_DELETED");
        }

        #endregion

        /// <summary>
        /// Direction of a one-period step, used by the constructor and the forward and backward
        /// commands.
        /// </summary>
        private enum ReportNavDirection
        {
            Forward,
            Backward
        }
    }
}
