/*
 * A view model that loads work statistics for a calendar screen. The date range is either the
 * fixed range given at construction or, when that is incomplete, the current month. ReloadMonth
 * overrides a base-class hook and is the only caller of LoadStats. It shows a busy indicator,
 * clears AllTime and MissingTime, and waits for LoadStats to replace MonthlyStats before raising a
 * change for StatsBreakdown. The indicator is switched off in a finally block, so it clears even
 * when the service call throws. Services come from the constructor arguments, or from Factory when
 * those are null.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class CalendarFilteredViewModel : MonthlyStatsSimpleNonBillableViewModel
    {
        readonly DateTime? _fromDate;
        readonly DateTime? _toDate;
        readonly PeriodMode _timePeriod;

        readonly ICalendarService _calendarService;
        readonly IMessengerService _messengerService;

        public CalendarFilteredViewModel(bool showLegacyData, DateTime? fromDate = null, DateTime? toDate = null,
          PeriodMode chartType = PeriodMode.Month, bool showMissingTime = false, string title = "Calendar",
          ICalendarService calendarService = null, IMessengerService messengerService = null) : base(showLegacyData, showMissingTime)
        {
            // A null argument leaves the field null. LoadStats and MonthLabel read null as "use
            // the current month".
            if (fromDate != null)
            {
                _fromDate = fromDate;
            }
            if (toDate != null)
            {
                _toDate = toDate;
            }

            _timePeriod = chartType;
            // ShowingAllTime is the inverse of showMissingTime, and IsMissingTimeLoaded reads it
            // back inverted again.
            ShowingAllTime = !showMissingTime;

            _calendarService = calendarService ?? Factory.Resolve<ICalendarService>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();

            Title = title;
        }

        public string Title { get; private set; }

        public bool IsMissingTimeLoaded => !ShowingAllTime;

        public override string MonthLabel
        {
            // Only the start date sets the label, shown as the full month name in the current
            // culture, so a range that crosses months is labelled by its first month.
            get { return _fromDate == null ? DateTime.Today.ToString("MMMM") : _fromDate.Value.ToString("MMMM"); }
        }

        protected override async Task ReloadMonth()
        {
            // The matching call in the finally block clears this indicator on every exit path.
            RequestBusyIndicator(true, "Loading Data");

            try
            {
                AllTime = null;
                MissingTime = null;

                await LoadStats();

                OnPropertyChanged("StatsBreakdown");
            }
            finally
            {
                RequestBusyIndicator(false, "");
            }
        }

        private async Task LoadStats()
        {
            DateTime fromDate, toDate;
            // Both bounds must be set: if only one was given, both are ignored and the current
            // month is used.
            if (_fromDate != null && _toDate != null)
            {
                fromDate = _fromDate.Value;
                toDate = _toDate.Value;
            }
            else
            {
                var period = DatePeriodHelper.GetCurrentMonth();
                fromDate = period.FromDate;
                toDate = period.ToDate;
            }

            var results = await _calendarService.GetWorkStatsPeriod(fromDate, toDate, ToPeriodDataTypeHint(_timePeriod));

            // OrderByDescending is deferred, so the sort runs again each time MonthlyStats is
            // enumerated.
            MonthlyStats = results.OrderByDescending(x => x.Date);
        }

        /// <summary>
        /// Week and Month map to their own names, and every other value, Year included, maps to
        /// "Year".
        /// </summary>
        private string ToPeriodDataTypeHint(PeriodMode timePeriod)
        {
            switch (timePeriod)
            {
                case PeriodMode.Week:
                    return "Week";
                case PeriodMode.Month:
                    return "Month";
                default:
                    return "Year";
            }
        }

    }
}
