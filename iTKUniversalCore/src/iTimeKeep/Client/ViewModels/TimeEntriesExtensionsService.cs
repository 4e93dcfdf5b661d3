/*
 * Loads the last seven days of time entries through the time card manager and picks one of them,
 * either the running timer's entry or a fallback. It also creates entries, either from free text
 * through Watch_iTimeKeepServices or as drafts through TimecardController, and forwards modified
 * entries to wearable storage. Error labels and descriptions from these calls are rethrown as
 * WidgetException. The two getters share the actualTimeEntry field, so one of them can return an
 * entry chosen by an earlier call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using iTK_UniversalCore.Code;
using iTK_UniversalCore.Controllers;

namespace iTimeKeep.Client.ViewModels
{
    public class TimeEntriesExtensionsService : ITimeEntriesExtensionsService
    {
        /// <summary>
        /// Holds the last entry chosen by either getter and persists between calls.
        /// </summary>
        private TimeEntryModel actualTimeEntry;
        
        public TimeEntriesExtensionsService(ITimeCardManager? timeCardManager = null,
            IWearableSecureStorage? wearableSecureStorage = null,
            IPropertyService? property = null)
        {
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _property = property ?? Factory.Resolve<IPropertyService>();
            _wearableSecureStorage = wearableSecureStorage ?? Factory.Resolve<IWearableSecureStorage>();
        }
        private readonly IWearableSecureStorage _wearableSecureStorage;
        private readonly IPropertyService _property;
        private readonly ITimeCardManager _timeCardManager;
        private TimecardDefaultValueProviderCollection defaultValueProviders;

        public async Task<TimeEntryModel?> GetDefaultTimeEntryModel()
        {
            // A non-empty ErrorLabel is treated as a failed load and aborts before any entry is
            // chosen.
            var loadStatus = await _timeCardManager.LoadEarlierDays(7);
            if (!string.IsNullOrEmpty(loadStatus.ErrorLabel))
                throw new WidgetException(loadStatus.ErrorLabel ?? "", loadStatus.ErrorDescription ?? "");

            if (!string.IsNullOrEmpty(_timeCardManager.CurrentTimerId))
            {
                actualTimeEntry = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(_timeCardManager.CurrentTimerId);
            }
            else
            {
                // With no running timer, the entry with the latest work date is used; if there are
                // no entries, this is null.
                actualTimeEntry = _timeCardManager.TimeEntries.OrderByDescending(x => x.WorkDateAsDate).FirstOrDefault();
            }
            
            return actualTimeEntry;
        }

        public async Task<TimeEntryModel?> GetRunningOrPausedTimeEntryModel()
        {
            var loadStatus = await _timeCardManager.LoadEarlierDays(7);
            if (!string.IsNullOrEmpty(loadStatus.ErrorLabel))
                throw new WidgetException(loadStatus.ErrorLabel ?? "", loadStatus.ErrorDescription ?? "");

            if (!string.IsNullOrEmpty(_timeCardManager.CurrentTimerId))
            {
                // If the running timer's entry was recorded as deleted in storage, no entry is
                // selected, and a blank one is returned further down.
                var deletedTimeEntries = _wearableSecureStorage.GetTimeEntries<ModifiedTimeEntryModel>("TimeEntriesDeleted");

                if (deletedTimeEntries.Any(x => x.TimeEntryId.Equals(_timeCardManager.CurrentTimerId)))
                {
                    actualTimeEntry = null;
                }
                else
                {
                    actualTimeEntry = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(_timeCardManager.CurrentTimerId);
                }

                // The deleted list is cleared after every check made with a timer ID, so each
                // recorded deletion affects only one call.
                _wearableSecureStorage.ClearTimeEntriesDeleted();
            }

            // Without a timer ID, actualTimeEntry keeps whatever an earlier call set. A blank
            // entry dated UtcNow is created only when it is still null.
            if (actualTimeEntry == null)
            {
                actualTimeEntry = new TimeEntryModel()
                    { WorkDateAsDate = DateTime.UtcNow};
            }
            
            return actualTimeEntry;
        }

        public async Task<TimeEntryModel?> AddNewTimeEntry(string timeEntryText)
        {
            var apiService = new Watch_iTimeKeepServices(_wearableSecureStorage);
            
            var response = await apiService.AddTimeEntryFromTextAsync(timeEntryText);

            // Response is checked before the status because ChangedTimeEntry is read from it
            // below.
            if (response.Response == null)
                throw new WidgetException("ERROR", "Impossible to create a new Time Entry");

            if (!string.IsNullOrEmpty(response.Status.ErrorLabel))
                throw new WidgetException(response.Status.ErrorLabel ?? "", response.Status.ErrorDescription ?? "");

            var timeEntryId = response.Response.ChangedTimeEntry.TimeEntryId;
            
            // The days are reloaded so that the newly created entry appears in TimeEntries; the
            // status of this reload is not checked.
            await _timeCardManager.LoadEarlierDays(7);

            var newTimeEntry = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(timeEntryId);

            if (newTimeEntry == null)
                throw new WidgetException("ERROR", "No time entry created");
            
            return newTimeEntry;
        }

        public async Task<TimeEntryModel?> AddNewTimeEntry()
        {
            try
            {
                var newEntry = new TimeEntryModel();

                newEntry.ToBeSavedAsDraft = _property.DefaultNewEntriesToDraft();
                newEntry.Status = "Draft";

                // The providers fill in the matter and work date on the new entry before it is
                // sent.
                defaultValueProviders = TimecardDefaultValueProviderCollection.Create()
                    .Add(Factory.Resolve<DefaultMatterProvider>())
                    .Add(Factory.Resolve<DefaultWorkDateProvider>());

                if (defaultValueProviders != null)
                    defaultValueProviders.SetDefaultValues(newEntry);
                
                var api = new TimecardController();
                // The second argument is true only when the property service does not default new
                // entries to draft.
                var saveStatus = await api.AddNewTimecardAsync(newEntry, (newEntry.ToBeSavedAsDraft == false), false);

                if (saveStatus == null)
                    throw new WidgetException("ERROR", "Impossible to create a new Time Entry");
                if (!string.IsNullOrEmpty(saveStatus.ErrorLabel))
                    throw new WidgetException(saveStatus.ErrorLabel ?? "", saveStatus.ErrorDescription ?? "");
                
                return newEntry;
            }
            catch
            {
                // Every failure, including the WidgetExceptions thrown above, is replaced by this
                // generic error, so their specific label and description are not passed on.
                throw new WidgetException("ERROR", "Impossible to create a new Time Entry");
            }
        }

        public void SaveTimeEntryToRefreshInApp(ModifiedTimeEntryModel timeEntry)
        {
            _wearableSecureStorage.SaveTimeEntryToRefreshInApp(timeEntry);
        }
    }
}
