/*
 * Builds the three charts for one time-score period and holds them as bindable properties. The
 * constructor stores the period start and type, derives a title, and builds a pie chart of the
 * yes/no percentage here, while the velocity and time-score line charts come from extension
 * methods on the data. The design service supplies the hex colours and the Skia service supplies
 * the typeface.
 */
using iTimeKeep;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Charts;
using Microcharts;
using SkiaSharp;
using System;
using System.Collections.Generic;

namespace iTK_UniversalCore.ViewModels
{
    public class TimeScoreChartsItemViewModel : TimeKeepViewModelSimplified
    {
        private readonly ISkiaService _skiaService;
        private readonly IDesignService _designService;
        private LineChart _TimeScoreChart;
        private LineChart _VelocityChart;
        private PieChart _PercentageChart;

        /// <summary>
        /// skiaService has no fallback and is used directly, so it must be non-null; the design
        /// service is resolved from the factory when omitted.
        /// </summary>
        public TimeScoreChartsItemViewModel(TimeScoreModel data, DateTime date, PeriodMode type, ISkiaService skiaService, IDesignService designService = null)
        {
            TimePeriod = date;
            ChartTypeToLoad = type;
            _skiaService = skiaService;
            _designService = designService ?? Factory.Resolve<IDesignService>();

            Title = date.GetTimePeriodReportTitle(type);
            PercentageChart = GetPercentageData(data, _designService.MonthToDateColor, _designService.MediumGray);
            VelocityChart = data.GetVelocityChart(_designService.PrimaryWarningColor, skiaService);
            TimeScoreChart = data.GetTimeScoreChart(_designService.PrimaryAccentColor, skiaService);
        }

        public string Title { get; set; }

        public DateTime TimePeriod { get; set; }
        public PeriodMode ChartTypeToLoad { get; set; }


        public LineChart TimeScoreChart
        {
            get { return _TimeScoreChart; }
            set { SetValue(ref _TimeScoreChart, value); }
        }

        public LineChart VelocityChart
        {
            get { return _VelocityChart; }
            set { SetValue(ref _VelocityChart, value); }
        }

        public PieChart PercentageChart
        {
            get { return _PercentageChart; }
            set { SetValue(ref _PercentageChart, value); }
        }

        private PieChart GetPercentageData(TimeScoreModel data, string hexColorYes, string hexColorNo)
        {
            // The two slices are complementary and each label is rounded on its own. Example: 72.4
            // gives "YES 72%" and a remaining 27.6 shown as "NO 28%".
            var percentage = data.CalculatePercentage();

            var entryYes = new ChartEntry((float)percentage)
            {
                Color = SKColor.Parse(hexColorYes),
                Label = "YES " + percentage.ToString("0") + "%",
                TextColor = SKColor.Parse(hexColorYes)
            };

            var remainingPercentage = 100 - percentage;
            var entryNo = new ChartEntry((float)remainingPercentage)
            {
                Color = SKColor.Parse(hexColorNo),
                Label = "NO " + remainingPercentage.ToString("0") + "%",
                TextColor = SKColor.Parse(hexColorNo)
            };

            var entries = new List<ChartEntry>()
            {
                entryYes,
                entryNo
            };

            if (entries.IsNullOrEmpty())
                return null;

            // The custom typeface is set on the chart with a label size of 30.
            var chart = new PieChart
            {
                Entries = entries,
                Typeface = _skiaService.GetCustomTypeface(),
                LabelTextSize = 30
            };

            return chart;
        }

        /// <summary>
        /// Produces an axis label for the day i after TimePeriod: a two-digit day of the month in
        /// month-to-date mode (for example "07"), otherwise the full weekday name (for example
        /// "Monday").
        /// </summary>
        private string GetLabelForIndex(int i)
        {
            if (ChartTypeToLoad == PeriodMode.MonthToDate)
            {
                return TimePeriod.AddDays(i).ToString("dd");
            }

            return TimePeriod.AddDays(i).ToString("dddd");
        }
    }
}
