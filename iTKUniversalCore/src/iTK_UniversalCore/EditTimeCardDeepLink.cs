/*
 * Opens the edit screen for one time entry named by a deep link. ValidateLink checks the link's Id
 * and reads the "id" query parameter. It first looks for that entry in the time card manager's
 * local list and, if it is not there, fetches it from the web API. The entry it finds is kept in
 * _timeEntryModel, and Invoke reads it to push an EditTimeViewModel, so ValidateLink must succeed
 * before Invoke is called. The subclass at the end differs only in its Id.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.ViewModels;

namespace iTK_UniversalCore
{
    public class EditTimeCardDeepLink : IDeepLink
    {
        private readonly IMessengerService _messengerService;
        private readonly IViewManager _viewManager;
        private readonly ITimeCardManager _timeCardManager;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ITelemetry _telemetry;

        /// <summary>
        /// Filled only by ValidateLink, either from the local list or from the server response, and
        /// read by Invoke; it is null until a lookup succeeds.
        /// </summary>
        private TimeEntryModel _timeEntryModel;

        /// <summary>
        /// Each service argument left null is resolved from Factory, so callers may pass their own
        /// implementations and app code can omit them.
        /// </summary>
        public EditTimeCardDeepLink([NotNull] string id = "639925164490494319", ITelemetry telemetry = null, IAlvatiaWebApiService alvatiaWebApiService = null, IViewManager viewManager = null, ITimeCardManager timeCardManager = null, IMessengerService messengerService = null)
        {
            Id = id;
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
        }

        public string Id { get; private set; }

        public async Task Invoke(DeepLink link)
        {
            // With no entry from a prior validation there is nothing to edit, so the attempt is
            // only reported to telemetry.
            if (_timeEntryModel == null)
            {
                TrackCustomEvents.DeepLinkInvalidAttempt(_telemetry, link);
                return;
            }

            // The comparison is ordinal and case-sensitive, so only a Status of exactly "Draft"
            // sets ToBeSavedAsDraft before the view model is built.
            if (_timeEntryModel.Status == "Draft")
            {
                _timeEntryModel.ToBeSavedAsDraft = true;
            }

            await _viewManager.PushView(new EditTimeViewModel(_timeEntryModel));
        }

        public async Task<bool> ValidateLink(DeepLink link)
        {
            // The Id is checked first, so a link meant for another handler is rejected before any
            // parsing or network call.
            if (link.Id != Id)
            {
                return false;
            }

            // Uri.Query is empty when the link has no '?' part, so there is no id to read.
            if (link.Link.Query.Length == 0)
            {
                return false;
            }

            // The TryGetValue result is ignored; a missing key leaves timeEntryId null, which the
            // next check rejects.
            link.Link.Query.GetQueryParametersAndValues().TryGetValue("id", out var timeEntryId);

            if (string.IsNullOrEmpty(timeEntryId))
            {
                return false;
            }

            // SingleOrDefault throws InvalidOperationException if the local list holds more than
            // one entry with this id; a null result falls through to the server lookup.
            _timeEntryModel = _timeCardManager.TimeEntries.SingleOrDefault(x => x.TimeEntryId.Equals(timeEntryId));
            if (_timeEntryModel == null)
            {
                // Only the one requested id is fetched, and matter details are not requested.
                var responseGetTimeEntries = await _alvatiaWebApiService.GetTimeEntriesById(new Request_GetTimeEntriesById
                {
                    IncludeMatterInformation = false,
                    TimeEntryIds = new System.Collections.Generic.List<string> { timeEntryId }
                });

                // An error status rejects the link without any message to the user.
                if (Utils.IsError(responseGetTimeEntries.Status))
                {
                    return false;
                }

                // A successful call that returns no entries is treated as a permission problem,
                // and the user is told why through a "QuickLinkInvalid" message.
                if (!responseGetTimeEntries.Response.TheTimeEntries.Any())
                {
                    _messengerService.Send<MessageInvalidLink>(new MessageInvalidLink { Reason = $"You don't have permissions to edit the Time Entry: {timeEntryId}" }, "QuickLinkInvalid");
                    return false;
                }
                
                // Only the first returned entry is used; it is wrapped as a TimeEntryModel for
                // Invoke.
                _timeEntryModel = TimeEntryModel.NewFromEntry(responseGetTimeEntries.Response.TheTimeEntries.FirstOrDefault());
            }

            return _timeEntryModel != null;
        }
    }

    /// <summary>
    /// Same handler under a different link Id, with every service resolved from Factory.
    /// </summary>
    public class EditTimeCardDeepLinkDev : EditTimeCardDeepLink
    {
        public EditTimeCardDeepLinkDev() : base("702548110806922048")
        {
        }
    }
}
