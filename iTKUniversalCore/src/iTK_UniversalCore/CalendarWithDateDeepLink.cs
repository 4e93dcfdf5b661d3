/*
 * Opens the calendar time-entries view for a date carried in the link's query string. ValidateLink
 * must run first: it checks the Id, reads the date parameter, parses it and stores it in _date.
 * Invoke then uses _date as both the start and the end of the range.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class CalendarWithDateDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;
        /// <summary>
        /// Set only by a successful ValidateLink; it stays DateTime.MinValue until then, and the
        /// instance keeps the last valid date.
        /// </summary>
        private DateTime _date;
        public CalendarWithDateDeepLink(string id = "697384195941030880", IViewManager viewManager = null)
        {
            Id = id;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public string Id { get; }

        public async Task Invoke(DeepLink link)
        {
            await _viewManager.PushView(new TimeEntriesViewModel("Time Entries", "Calendar",
                    _date, _date, TimeEntryType.Calendar, "deep-link"));
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            if (link.Id != Id)
            {
                return Task.FromResult(false);
            }

            if (link.Link.Query.Length == 0)
            {
                return Task.FromResult(false);
            }

            // A missing key leaves date null, which the next check rejects just like an empty
            // value.
            link.Link.Query.GetQueryParametersAndValues().TryGetValue("date", out var date);
            if (string.IsNullOrEmpty(date))
            {
                return Task.FromResult(false);
            }

            var dateObject = Parse(date);
            if (!dateObject.HasValue)
            {
                return Task.FromResult(false);
            }

            _date = dateObject.Value;
            return Task.FromResult(true);
        }

        public DateTime? Parse(string date)
        {
            // Requires exactly the yyyyMMdd layout; an eight-digit value of that form parses,
            // while a value with separators or extra characters fails and yields null.
            if (DateTime.TryParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime result))
            {
                return result;
            }

            return null;
        }
    }

    public class CalendarWithDateDeepLinkDev : CalendarWithDateDeepLink
    {
        public CalendarWithDateDeepLinkDev() : base("702520276398944408")
        {
        }
    }
}
