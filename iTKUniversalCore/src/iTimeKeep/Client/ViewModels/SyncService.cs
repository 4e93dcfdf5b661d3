/*
 * Base for the per-model sync services. Subclasses supply the server calls, the offline handling
 * and the priority, and this class owns the cached queue of pending SyncItems for the model type.
 * StartSync replays a snapshot of the queue through PreSyncExecution and the matching server call,
 * then marks each item that succeeded. It then writes back a freshly read queue without those
 * items. Items whose call threw stay queued for the next run.
 */
using iTimeKeep.Client.Services;
using iTimeKeepSDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Splat;

namespace iTimeKeep.Client.ViewModels
{
    public abstract class SyncService<T> : ISyncService, IEnableLogger where T : class
    {
        private readonly ITelemetry _telemetry;
        private readonly ICacheService _cacheService;

        public abstract int SyncPriority { get; }
        public abstract Task<T> Insert(T input);
        public abstract Task<T> Update(T input);
        public abstract Task<T> Delete(T input);
        public abstract Task<T> NoConnectionExecution(SyncItem<T> input);

        protected SyncService(ICacheService cacheService = null, ITelemetry telemetry = null)
        {
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _cacheService = cacheService ?? Factory.Resolve<ICacheService>();
        }

        /// <summary>
        /// Hook that can replace the item just before it is replayed; the default passes it
        /// through.
        /// </summary>
        public virtual Task<T> PreSyncExecution(SyncItem<T> input)
        {
            return Task.FromResult(input.Item);
        }

        public async Task StartSync()
        {
            this.Log().Debug("Starting sync for " + GetType().Name);

            if (!await IsSomethingPendingToSync()) { return; }

            string listKey = GetServiceUniqueId();
            List<SyncItem<T>> elements = await GetItemsInQueue(listKey);

            foreach (var element in elements)
            {
                try
                {
                    // Any exception here or in the server call goes to telemetry, and the element
                    // stays unmarked so it is kept for a later run.
                    T executeDifferent = await PreSyncExecution(element);

                    switch (element.SyncType)
                    {
                        case SyncType.Insert:
                            await Insert(executeDifferent);
                            break;
                        case SyncType.Update:
                            await Update(executeDifferent);
                            break;
                        case SyncType.Delete:
                            await Delete(executeDifferent);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("SyncType");
                    }

                    element.AlreadySync = true;
                }
                catch (Exception e)
                {
                    _telemetry.TrackException(e);
                }
            }

            //To avoid data collision we should only delete in the most recent list registered
            List<SyncItem<T>> latest = await GetItemsInQueue(listKey);
            // Entries are matched by key against the synced snapshot, so the written list keeps
            // unsynced failures and anything queued under a new key during the loop.
            latest.RemoveAll(x => elements.Any(e => e.AlreadySync && e.Key.Equals(x.Key)));
            await DeleteAllItemsAlreadySync(listKey, latest);
        }

        public async Task<bool> IsSomethingPendingToSync()
        {
            var elements = await GetItemsInQueue(GetServiceUniqueId());

            if (elements.IsNullOrEmpty()) return false;

            // Pending means at least one entry is not yet marked as synced.
            return elements.Any(x => x.AlreadySync == false);
        }

        public Type GetTypeBase()
        {
            return typeof(T);
        }

        public string GetServiceUniqueId()
        {
            // Keyed by the runtime class name, e.g. "sync_ShortCutsSyncService"; SyncManager and
            // TimeEntryModelSyncService call this to reach the same queue.
            return "sync_" + GetType().Name;
        }

        public async Task<List<SyncItem<T>>> GetItemsInQueue(string listKey)
        {
            this.Log().Debug($"Accesing cache to retreive values for {listKey}");
            List<SyncItem<T>> retVal = await _cacheService.GetFromCache<List<SyncItem<T>>>(listKey);
            
            if (retVal.IsNullOrEmpty()) {
                // Callers mutate the result and write it back, so a missing or empty cache entry
                // becomes a fresh list.
                retVal = new List<SyncItem<T>>();
            }

            return retVal;
        }

        private async Task DeleteAllItemsAlreadySync(string listKey, List<SyncItem<T>> list)
        {
            this.Log().Debug($"Deleting all items already sync for type {typeof(T)}");

            list.RemoveAll(x => x.AlreadySync);

            await _cacheService.AddToCache(listKey, list, ExpirationDays.ShortExpirationDays);
        }
    }
}
