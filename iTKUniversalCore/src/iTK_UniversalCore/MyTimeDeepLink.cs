/*
 * Applies filters to the time cards list from a deep link's query. ValidateLink checks the Id and
 * the URL prefix, then accepts only the keys period, status and matter. It checks period and
 * status against fixed lowercase lists and confirms a matter through the web API, storing each
 * accepted value in a field. Invoke passes the stored values to the filter service and asks the
 * time entry list to refilter when a filter is active. The fields carry state from ValidateLink to
 * Invoke, so the two must be called in that order.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class MyTimeDeepLinkDev : MyTimeDeepLink
    {
        public MyTimeDeepLinkDev() : base(id: "702548564056466022", url: "https://test.links.example/mytime")
        {
        }
    }

    public class MyTimeDeepLink : IDeepLink
    {
        private readonly IMessengerService _messengerService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ITimeCardManager _timeCardManager;
        private readonly IFilterTimeCardsService _filterTimeCardsService;

        private string _url;

        /// <summary>
        /// Every query key must be one of these; any other key rejects the whole link.
        /// </summary>
        private readonly string[] _queryParameters = { "period", "status", "matter" };
        /// <summary>
        /// Lowercased because Contains is case-sensitive: "?period=last7" passes and is later sent
        /// as "LAST7", while "?period=LAST7" fails.
        /// </summary>
        private readonly string[] _timePeriods = {"TODAY".ToLower(), "LAST7".ToLower(), "LAST14".ToLower() };
        private readonly string[] _statusOptions = {"FINAL".ToLower(), "DRAFTS".ToLower(), "ERRORS".ToLower(), "TIMERS".ToLower(), "SUBMITTED".ToLower(), "DRAFTS_WITHOUT_MATTER".ToLower() };

        /// <summary>
        /// Empty means no filter of that kind for Invoke to apply.
        /// </summary>
        private string _period = string.Empty;
        private string _status = string.Empty;
        private string _matter = string.Empty;

        /// <summary>
        /// Any service argument left null is resolved from Factory.
        /// </summary>
        public MyTimeDeepLink(
            [NotNull] string id = "639837559451102872",
            string url = "https://links.example/mytime",
            IFilterTimeCardsService filterTimeCardsService = null,
            ITimeCardManager timeCardManager = null,
            IAlvatiaWebApiService alvatiaWebApiService = null,
            IMessengerService messengerService = null)
        {
            Id = id;
            _url = url;
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _filterTimeCardsService = filterTimeCardsService ?? Factory.Resolve<IFilterTimeCardsService>();
        }

        public string Id { get; private set; }

        /// <summary>
        /// Nothing is awaited; the filters are applied synchronously and an already completed task
        /// is returned.
        /// </summary>
        public Task Invoke(DeepLink link)
        {
            if (!string.IsNullOrEmpty(_period))
            {
                // Stored values are lowercase, so they are uppercased back to the option names;
                // for example "drafts_without_matter" becomes "DRAFTS_WITHOUT_MATTER".
                _filterTimeCardsService.SetTimePeriodFilter(_period.ToUpper());
            }

            if (!string.IsNullOrEmpty(_status))
            {
                _filterTimeCardsService.SetTimeCardStatusFilter(_status.ToUpper());
            }

            if (!string.IsNullOrEmpty(_matter))
            {
                _filterTimeCardsService.IncludeMatter(_matter);
            }

            // The list is told to refilter only when the service reports an active filter, and
            // only if TimeEntries is not null.
            if (_filterTimeCardsService.IsFilterActive())
            {
                _timeCardManager.TimeEntries?.NotifyFilteringChanged();
            }

            return Task.FromResult(0);
        }

        public async Task<bool> ValidateLink(DeepLink link)
        {
            if (link.Id != Id)
            {
                return false;
            }

            // This is a prefix match, so a query may follow the configured URL.
            if (!link.Link.ToString().StartsWith(_url))
            {
                return false;
            }

            var queryParameters = link.Link.Query.GetQueryParametersAndValues();

            if (!queryParameters.Any())
            {
                //no parameter/value in query - mytime screen
                return true;
            }

            // A single unknown key rejects the link; for example "?period=today&foo=1" fails.
            if (queryParameters.Keys.Any(key => !_queryParameters.Contains(key)))
            {
                return false;
            }

            // A period that is present must be in the allowed list; one that is absent clears any
            // period kept from an earlier validation.
            if (queryParameters.Keys.Contains("period"))
            {
                var period = queryParameters["period"];
                if (!_timePeriods.Contains(period))
                {
                    return false;
                }
                _period = queryParameters["period"];
            }
            else
            {
                _period = string.Empty;
            }

            // Status follows the same rule against _statusOptions, so "?status=timers" passes and
            // "?status=open" fails.
            if (queryParameters.Keys.Contains("status"))
            {
                var timeCardStatus = queryParameters["status"];
                if (!_statusOptions.Contains(timeCardStatus))
                {
                    return false;
                }
                _status = queryParameters["status"];
            }
            else
            {
                _status = string.Empty;
            }

            // The matter is confirmed with the server, so validation can make a network call.
            if (queryParameters.Keys.Contains("matter"))
            {
                var matterNumber = queryParameters["matter"];
                ServiceResponse<List<Matter>> responseGetMatters = await _alvatiaWebApiService.GetMattersInformation(new List<string>
                {
                    matterNumber
                });

                // Either an error status or an empty list means the matter is unavailable, and the
                // user is told why through "QuickLinkInvalid".
                if (iTimeKeepUtils.IsError(responseGetMatters.Status) || responseGetMatters.Response?.Count == 0)
                {
                    _messengerService.Send<MessageInvalidLink>(new MessageInvalidLink
                    {
                        Reason = $"You don't have access to filter your Time Cards by Matter: {matterNumber}"
                    }, "QuickLinkInvalid");
                    return false;
                }
                // The matter is stored as it appears in the query, without any case change.
                _matter = matterNumber;
            }
            else
            {
                _matter = string.Empty;
            }

            return true;
        }
    }
}
