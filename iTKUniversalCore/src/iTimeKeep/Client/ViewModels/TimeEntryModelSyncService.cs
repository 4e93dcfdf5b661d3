/*
 * Syncs time entries, which run first (priority 1). Before an entry is sent, it is replaced by the
 * time card's current copy. If its matter is temporary and still queued for creation, that matter
 * is created first and the entry is repointed to it. During a full sync, queued inserts are also
 * revalidated against matter constraints and OCG rules. Offline, only the in-memory time card is
 * changed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTimeKeep.Client.Services;
using iTimeKeep.Core;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public class TimeEntryModelSyncService : SyncService<TimeEntryModel>
    {
        private readonly IValidateService _validateService;
        private readonly ITimeCardManager _timeCardManager;
        private readonly ITimeEntriesService _timeEntriesService;
        private readonly ICacheService _cacheService;
        private readonly IDeleteEntryService _deleteEntryService;

        public TimeEntryModelSyncService(ICacheService cacheService = null,
            ITimeEntriesService timeEntriesService = null,
            ITimeCardManager timeCardManager = null,
            IDeleteEntryService deleteEntryService = null,
            IValidateService validateService = null)
        {
            _cacheService = cacheService ?? Factory.Resolve<ICacheService>();
            _timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _deleteEntryService = deleteEntryService ?? Factory.Resolve<IDeleteEntryService>();
            _validateService = validateService ?? Factory.Resolve<IValidateService>();
        }

        public override int SyncPriority => 1;

        public override async Task<TimeEntryModel> Insert(TimeEntryModel input)
        {
            // Falls back to the passed entry when the time card has no entry with this
            // TimeEntryId.
            TimeEntryModel inputToService = GetTimeEntryModelFromCache(input);

            inputToService = await CheckTempMatterNotSyncBeforeSubmit(inputToService);

            //When the entry is submitted with no connection, reforce the save
            inputToService.ForceSave = true;

            TimeEntryModel serviceCall;
            // Running or timer-mode entries go through the offline running-entry call; all others
            // are added or submitted.
            if (inputToService.IsTimerRunning || inputToService.IsInTimerMode)
            {
                serviceCall = await _timeEntriesService.AddOrUpdateRunningTimeEntryFromOffline(inputToService);
            }
            else
            {
                serviceCall = await _timeEntriesService.AddTimeEntryOrSubmit(inputToService);
            }

            return serviceCall;
        }

        public override Task<TimeEntryModel> Update(TimeEntryModel input)
        {
            // Server updates reuse the insert path, including the temporary-matter check and
            // ForceSave.
            return Insert(input);
        }

        public override Task<TimeEntryModel> Delete(TimeEntryModel input)
        {
            return _deleteEntryService.Delete(input)
                .ContinueWith(task =>
                {
                    // Rethrows a failed delete so that the entry stays queued.
                    task.GetAwaiter().GetResult();
                    return input;
                });
        }

        /// <summary>
        /// Offline, the local time card always drops the entry by key; inserts and updates put the
        /// new version back.
        /// </summary>
        public override Task<TimeEntryModel> NoConnectionExecution(SyncItem<TimeEntryModel> input)
        {
            _timeCardManager.TimeEntries.Remove(input.Key);

            if (input.SyncType == SyncType.Insert || input.SyncType == SyncType.Update)
            {
                _timeCardManager.TimeEntries.Add(input.Item);
            }

            return Task.FromResult(input.Item);
        }

        public override async Task<TimeEntryModel> PreSyncExecution(SyncItem<TimeEntryModel> input)
        {
            // Only queued inserts are revalidated; updates and deletes are replayed as stored.
            if (input.SyncType != SyncType.Insert)
            {
                return input.Item;
            }

            var matterConstraints = await _validateService.ValidateMatterConstraints(input.Item, false, false);
            // The OCG result, built from the constraint-checked entry, is what StartSync sends.
            var ocg = await _validateService.ValidateOcg(matterConstraints);

            return ocg;
        }

        private async Task<TimeEntryModel> CheckTempMatterNotSyncBeforeSubmit(TimeEntryModel input)
        {
            if (!input.TheMatter.IsTemporaryMatter())
            {
                return input;
            }

            // A new instance has the same class name, so it reads the same queue key as the
            // registered temporary-matter service.
            TempMatterSyncService tempMatterSyncService = new TempMatterSyncService();

            var tempMattersPendingToSync = await tempMatterSyncService.GetItemsInQueue(tempMatterSyncService.GetServiceUniqueId());

            if (tempMattersPendingToSync.IsNullOrEmpty())
            {
                return input;
            }

            // Temporary-matter queue keys are compared with the entry's MatterId. Only an unsynced
            // insert means the matter does not yet exist on the server.
            var matter = tempMattersPendingToSync.FirstOrDefault(x => !x.AlreadySync && x.Key == input.MatterId && x.SyncType == SyncType.Insert);

            if (matter == null)
            {
                return input;
            }

            var newMatter = await tempMatterSyncService.Insert(matter.Item);
            // Removing the insert from the queue keeps the later temporary-matter sync (priority
            // 10) from creating the matter a second time.
            tempMattersPendingToSync.Remove(matter);
            
            await _cacheService.AddToCache(tempMatterSyncService.GetServiceUniqueId(), tempMattersPendingToSync,
                ExpirationDays.ShortExpirationDays);

            // The entry now points at the server-assigned id instead of the temporary one.
            input.MatterId = newMatter.MatterId;

            return input;
        }

        private TimeEntryModel GetTimeEntryModelFromCache(TimeEntryModel input)
        {
            return _timeCardManager.TimeEntries.GetValueOrDefaultEntry(input.TimeEntryId) ?? input;
        }
    }
}
