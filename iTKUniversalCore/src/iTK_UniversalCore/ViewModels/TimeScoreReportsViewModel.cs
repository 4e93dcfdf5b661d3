/*
 * On view load, requests time-score statistics for the stored start date and period type and wraps
 * the current period in a chart item view model, with a busy indicator shown while loading. API
 * failures are recorded with the event tracker and shown as a modal, and any previously loaded
 * charts are left in place.
 */
using iTimeKeep;
using iTimeKeep.Charts;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using System;

namespace iTK_UniversalCore.ViewModels
{
    public class TimeScoreReportsViewModel : ViewModelBase
    {
        private readonly ITimekeepingStatsService _timeStatsService;
        private readonly DateTime _from;
        private readonly DateTime _to;
        private readonly PeriodMode _type;
        private readonly ISkiaService _skiaService;
        private TimeScoreChartsItemViewModel _TimeScoreCharts;

        public TimeScoreReportsViewModel(DateTime from, DateTime to, PeriodMode type,
            ITimekeepingStatsService timeStatsService = null, ISkiaService skiaService = null)
        : base(nameof(TimeScoreReportsViewModel))
        {
            // Both services fall back to the factory when not supplied, so tests can inject their
            // own.
            _timeStatsService = timeStatsService ?? Factory.Resolve<ITimekeepingStatsService>();
            _skiaService = skiaService ?? Factory.Resolve<ISkiaService>();
            _from = from;
            _to = to;
            _type = type;
        }

        public TimeScoreChartsItemViewModel TimeScoreCharts
        {
            get { return _TimeScoreCharts; }
            set { SetValue(ref _TimeScoreCharts, value); }
        }

        protected async override System.Threading.Tasks.Task OnViewLoaded()
        {
            RequestBusyIndicator(true, "Loading Time Score reports...", -1);
            await LoadData(_from, _to, _type);
            RequestBusyIndicator(false, "");
        }

        private async System.Threading.Tasks.Task LoadData(DateTime from, DateTime to, PeriodMode type)
        {
            try
            {
                // Only the start date and the period type are sent to the stats service.
                var timeScores = await _timeStatsService.RequestStatsFor(from, type);

                // Replacing the property raises a change notification through SetValue, so the
                // view rebinds to the new charts.
                TimeScoreCharts = new TimeScoreChartsItemViewModel(timeScores.Current, from, type, _skiaService);
            }
            catch (ApiCallException e)
            {
                EventTracker?.TrackException(e);
                await Open_ModalPopupIfError(e.APIError);
            }
        }
    }
}
