/*
 * Lets the user release time cards up to a chosen cut-off date by picking one of five fixed
 * options, which can be narrowed with a text filter. Choosing an option clears the selection from
 * every other option. The release command then takes the selected option that is still visible and
 * turns it into an end date. It sends a release request for the span from a fixed start date to
 * that end date. Afterwards it reports success or error, broadcasts an entry-refresh message and
 * closes the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    public class ReleaseTimeViewModel : ViewModelBase
    {
        private readonly IPropertyService _propertyService;
        private readonly IMessengerService _messengerService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;

        public ReleaseTimeViewModel(IAlvatiaWebApiService alvatiaWebApiService = null, IMessengerService messengerService = null, IPropertyService propertyService = null)
            : base("ReleaseTimeViewModel")
        {
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();

            // The Manual enum value has no entry here, so it can never be selected from this list.
            Options = new List<ReleaseItem>()
            {
                new ReleaseItem() { Type = ReleaseTimeOption.Everything, Description = "Everything including today's time" },
                new ReleaseItem() { Type = ReleaseTimeOption.BeforeToday, Description = "Everything except today's time" },
                new ReleaseItem() { Type = ReleaseTimeOption.BeforeYesterday, Description = "Everything except today's and yesterday's time" },
                new ReleaseItem() { Type = ReleaseTimeOption.LastWeek, Description = "Everything from last week or older" },
                new ReleaseItem() { Type = ReleaseTimeOption.LastMonth, Description = "Everything from last month or older" },
            };

            ReleaseTimeCommand = new AsyncCommand(ReleaseTimeHandler, "ReleaseTimeCommand", this, false);
            ReleaseTimeSelectedCommand = new AsyncCommand<ReleaseItem>(ReleaseTimeSelectedHandler, "ReleaseTimeSelectedCommand", this, false);
        }

        public IAsyncCommand ReleaseTimeCommand { get; private set; }
        public IAsyncCommand<ReleaseItem> ReleaseTimeSelectedCommand { get; }

        /// <summary>
        /// ExecuteReleaseItem computes a cut-off date for every value except Manual. Manual, like
        /// Everything, leaves the cut-off at now.
        /// </summary>
        public enum ReleaseTimeOption
        {
            Everything,
            BeforeToday,
            BeforeYesterday,
            LastWeek,
            LastMonth,
            Manual
        }

        public class ReleaseItem : ObservableObject
        {
            public ReleaseTimeOption Type { get; set; }
            public string Description { get; set; }

            private bool _selected;
            public bool Selected
            {
                get { return _selected; }
                set { SetValue(ref _selected, value); }
            }
        }

        private List<ReleaseItem> _options;
        public List<ReleaseItem> Options
        {
            get { return _options; }
            set { SetValue(ref _options, value); }
        }

        private string _filterText = "";
        /// <summary>
        /// Matching is a case-insensitive substring test on Description, done by lower-casing both
        /// sides. An empty filter keeps every option. For example, "week" keeps only the "last
        /// week" option.
        /// </summary>
        public IEnumerable<ReleaseItem> FilteredOptions
        {
            get
            {
                return _options.Where(x => x.Description.ToLower().Contains(_filterText.ToLower()));
            }
        }

        /// <summary>
        /// Raises a change for FilteredOptions as well, because that list is computed from this
        /// text and has no backing field of its own.
        /// </summary>
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                SetValue(ref _filterText, value);
                OnPropertyChanged("FilteredOptions");
            }
        }

        private Task ReleaseTimeSelectedHandler(ReleaseItem arg)
        {
            // Clears every option, including ones hidden by the filter, so only the new one stays
            // selected.
            Options.Foreach(i => i.Selected = false);

            arg.Selected = true;

            return Task.CompletedTask;
        }

        private async Task ReleaseTimeHandler()
        {
            // Searches only the filtered options. If the selected option is hidden by the current
            // filter, no item is found and the view simply closes without releasing anything.
            var item = FilteredOptions.FirstOrDefault(x => x.Selected);

            if(item == null)
            {
                await ViewManager.PopView(this);
                return;
            }

            // The busy indicator is turned on here and turned off in ExecuteReleaseItem once the
            // request has finished.
            RequestBusyIndicator(true, "Releasing Time");

            if (item != null)
            {
                await ExecuteReleaseItem(item);
            }
        }

        /// <summary>
        /// Turns the option into an inclusive end date and releases all time from the fixed start
        /// date up to it. The messenger refresh, the busy-off call and the pop run whether or not
        /// the request failed.
        /// </summary>
        private async Task ExecuteReleaseItem(ReleaseItem item)
        {
            var now = System.DateTime.Now;
            System.DateTime start = now;

            switch (item.Type)
            {
                case ReleaseTimeOption.Everything:
                    start = now;
                    break;
                case ReleaseTimeOption.BeforeToday:
                    // With today's time excluded, the range ends yesterday. For example, on a
                    // Thursday the range ends Wednesday, and BeforeYesterday ends it on Tuesday.
                    start = now.AddDays(-1);
                    break;
                case ReleaseTimeOption.BeforeYesterday:
                    start = now.AddDays(-2);
                    break;
                case ReleaseTimeOption.LastWeek:
                    // The range ends on the day before the current week's first day, which depends
                    // on the configured first day of week. For example, if the current week starts
                    // on a Monday, the range ends on the Sunday before it.
                    var week = DatePeriodHelper.GetCurrentWeek(_propertyService.DayOfWeekFormat());
                    start = week.FromDate.AddDays(-1);
                    break;
                case ReleaseTimeOption.LastMonth:
                    var month = DatePeriodHelper.GetCurrentMonth();
                    // The range ends the day before the current month begins, which is the last
                    // day of the previous month.
                    start = month.FromDate.AddDays(-1);
                    break;
            }

            var range = new TimePeriod
            {
                FromDate = iTimeKeepUtils.FormatDateOnly(new System.DateTime(2017, 1, 1)),
                ToDate = iTimeKeepUtils.FormatDateOnly(start),
            };

            var response = await _alvatiaWebApiService.ReleaseTime(range);
            // Shows any error popup first. The success dialog opens only when the status is not an
            // error.
            await Open_ModalPopupIfError(response.Status);
            if (!Utils.IsError(response.Status))
            {
                await ViewManager.OpenModalView(
                    ModalFactory.Ok("Release Complete", "Your time cards have been released, good job!")
                );
            }

            // Sent on both success and failure so that entry lists reload from the server.
            _messengerService.Send("REFRESH_ENTRIES_FROM_MENU", "REFRESH_ENTRIES_FROM_MENU");
            RequestBusyIndicator(false, "");
            await ViewManager.PopView(this);
        }
    }
}
