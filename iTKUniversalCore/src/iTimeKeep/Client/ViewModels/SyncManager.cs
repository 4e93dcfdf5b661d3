/*
 * Routes each insert, update or delete of a model to the sync service registered for its type,
 * keeping a per-type queue of pending changes in the cache. Every change is queued first. When
 * online it is sent at once and then removed from the queue; when offline the service's local
 * handling runs and the entry stays queued. SyncPendingItems later drains all queues in ascending
 * SyncPriority order and then flushes cached lookup data. Services must be registered before any
 * change of their type is processed.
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
    public class SyncManager : ISyncManager, IEnableLogger
    {
        /// <summary>
        /// Keyed by the model type from GetTypeBase, so there is one service per model type;
        /// Dictionary.Add throws on a second registration for the same type.
        /// </summary>
        private readonly Dictionary<Type, ISyncService> _syncServicesRegistered = new Dictionary<Type, ISyncService>();
        private readonly IConnectivityService _connectivityService;
        private readonly ITimeKeepLogger _timeKeepLogger;
        private readonly ICacheService _cacheService;

        public SyncManager(ICacheService cacheService = null, ITimeKeepLogger timeKeepLogger = null, IConnectivityService connectivityService = null)
        {
            _connectivityService = connectivityService ?? Factory.Resolve<IConnectivityService>();
            _timeKeepLogger = timeKeepLogger ?? Factory.Resolve<ITimeKeepLogger>();
            _cacheService = cacheService ?? Factory.Resolve<ICacheService>();
        }

        public ISyncManager RegisterSyncService(ISyncService syncService)
        {
            _syncServicesRegistered.Add(syncService.GetTypeBase(), syncService);
            // Returns itself so registrations can be chained.
            return this;
        }

        /// <summary>
        /// INSERTION
        /// </summary>
        public Task<T> Insert<T>(string key, T input) where T : class
        {
            return ProcessSyncItem(new SyncItem<T>{Key = key, AlreadySync = false, Item = input, SyncType = SyncType.Insert});
        }

        public Task Delete<T>(string key, T input) where T : class
        {
            return ProcessSyncItem(new SyncItem<T>{Key = key, AlreadySync = false, Item = input, SyncType = SyncType.Delete});
        }

        public Task Update<T>(string key, T input) where T : class
        {
            return ProcessSyncItem(new SyncItem<T>{Key = key, AlreadySync = false, Item = input, SyncType = SyncType.Update});
        }

        public async Task<bool> IsSomethingPendingToSync()
        {
            // Stops at the first service that reports pending items, so later services are not
            // queried.
            foreach (var syncService in SyncServicesRegistered.OrderBy(x => x.SyncPriority)) {
                if (await syncService.IsSomethingPendingToSync()) return true;
            }
            return false;
        }

        public async Task<bool> SyncPendingItems()
        {
            this.Log().Debug("Starting sync process");
            // Offline, the queues are left untouched; false tells the caller that no sync ran.
            if (!_connectivityService.HasInternet())
            {
                return false;
            }

            foreach (var syncService in SyncServicesRegistered.OrderBy(x => x.SyncPriority))
            {
                // Services run one after another, lowest priority value first: time entries (1),
                // then temporary matters (10), then shortcuts (100).
                await syncService.StartSync();
            }

            this.Log().Debug("Finishing sync process");

            // These cache keys are dropped after a sync so the next reads fetch the server's data
            // instead of copies edited offline.
            DeleteCacheData();

            return true;
        }

        private async Task AddPendingSyncItemToQueue<T>(SyncItem<T> syncItem, SyncService<T> syncService = null) where T : class
        {
            bool addToSync = true;
            this.Log().Debug("Adding to queue " + syncItem.Key);
            
            //I HAVE to add items that are NOT *already sync* to avoid race conditions. Using timers as part of the tests I can see 
            //cases where the list contains an item that is already sync but not deleted from the list
            //If a new UI change is done during that time, we discard an actual item to sync...
            SyncService<T> theSyncService = syncService ?? GetSyncService<T>();
            // The queue key is "sync_" plus the service's class name, the same list
            // SyncService.StartSync reads.
            string listKey = theSyncService.GetServiceUniqueId();
            List<SyncItem<T>> items = await theSyncService.GetItemsInQueue(listKey);

            //Sanitize logic
            // If there is a PUT pending with the same ID, then discard the old one...
            // If theres a POST in place, we just need to save the latest version of the POST...
            switch (syncItem.SyncType) {
                case SyncType.Update:
                    bool isThereAnyPostForThisItemPending = items.Any(x => x.Key == syncItem.Key && x.SyncType == SyncType.Insert && !x.AlreadySync);
                    if (isThereAnyPostForThisItemPending) {
                        // The server has not seen the item yet, so the update is sent as an insert
                        // carrying the latest data.
                        syncItem.SyncType = SyncType.Insert;
                    }
                    break;
                case SyncType.Delete:
                    bool isThereAnyPostForThisItemPendingOnDelete = items.Any(x => x.Key == syncItem.Key && x.SyncType == SyncType.Insert && !x.AlreadySync);
                    if (isThereAnyPostForThisItemPendingOnDelete) {
                        // An item created and then deleted before it reached the server needs no
                        // call. The delete is not queued, and the removal below also drops the
                        // pending insert. Example: with a queue of [Insert k1], a Delete of k1
                        // leaves the queue without k1.
                        addToSync = false;
                    }
                    break;
            }

            //Double check, if the new key is already in the list, lets override it with the latest version of it...
            items.RemoveAll(x => x.Key.Equals(syncItem.Key));

            if (addToSync) {
                items.Add(syncItem);
            }

            await _cacheService.AddToCache(listKey, items, ExpirationDays.ShortExpirationDays);
        }

        private async Task DeletePendingSyncItemFromQueue<T>(SyncItem<T> syncItem, SyncService<T> syncService = null) where T : class
        {
            this.Log().Debug("Deleting from queue " + syncItem.Key);

            SyncService<T> theSyncService = syncService ?? GetSyncService<T>();
            string listKey = theSyncService.GetServiceUniqueId();
            List<SyncItem<T>> items = await theSyncService.GetItemsInQueue(listKey);

            // Removes by key, not by object, so whichever entry now holds this key is removed.
            items.RemoveAll(x => x.Key.Equals(syncItem.Key));

            await _cacheService.AddToCache(listKey, items, ExpirationDays.ShortExpirationDays);
        }

        private async Task<T> ProcessSyncItem<T>(SyncItem<T> input) where T : class
        {
            T retVal = input.Item;

            _timeKeepLogger.StartWatch("SyncItemTime", "ProcessSyncItem");

            var syncService = GetSyncService<T>();
            // Queued before the call so that a failed server call leaves the change pending: the
            // exception skips the queue removal below and propagates to the caller.
            await AddPendingSyncItemToQueue(input, syncService);

            if (_connectivityService.HasInternet())
            {
                switch (input.SyncType)
                {
                    case SyncType.Insert:
                        retVal = await syncService.Insert(input.Item);
                        break;
                    case SyncType.Update:
                        retVal = await syncService.Update(input.Item);
                        break;
                    case SyncType.Delete:
                        retVal = await syncService.Delete(input.Item);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(input.SyncType.ToString());
                }

                await DeletePendingSyncItemFromQueue(input, syncService);
            }
            else
            {
                // Offline, the entry stays queued for SyncPendingItems, and the service only
                // updates local state.
                retVal = await syncService.NoConnectionExecution(input);
            }

            _timeKeepLogger.StopWatch("SyncItemTime", "ProcessSyncItem");

            return retVal;
        }

        private void DeleteCacheData()
        {
            _cacheService.FlushCache("GlobalInformation");
            _cacheService.FlushCache("MatterSuggestions");
            _cacheService.FlushCache("TemporaryMatters");
        }

        private IEnumerable<ISyncService> SyncServicesRegistered => _syncServicesRegistered.Select(x => x.Value);

        private SyncService<T> GetSyncService<T>() where T : class
        {
            Type type = typeof(T);
            if (_syncServicesRegistered.TryGetValue(type, out var servicetype))
            {
                // If the registered service is not a SyncService<T>, the as cast yields null
                // rather than throwing.
                return servicetype as SyncService<T>;
            }

            // Reached when no service is registered for T; the change has not been queued at this
            // point.
            throw new SyncException("No sync service registered for type " + type.Name);
        }
    }
}
