/*
 * Syncs temporary matters with the web API, one call per change. Offline, it applies the change to
 * the temporary-matter list and to the matter suggestions fetched through the same API service,
 * then writes both back to the cache. Its priority of 10 places it after time entries and before
 * shortcuts.
 */
using System;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTimeKeep.Client.Services;

namespace iTimeKeep.Client.ViewModels
{
    public class TempMatterSyncService : SyncService<Matter>
    {
        private readonly ICacheService _cacheService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;

        public TempMatterSyncService(IAlvatiaWebApiService alvatiaWebApiService = null, ICacheService cacheService = null)
        {
            _cacheService = cacheService ?? Factory.Resolve<ICacheService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
        }

        public override int SyncPriority => 10;

        public override Task<Matter> Insert(Matter input)
        {
            if (string.IsNullOrEmpty(input.MatterName)) { throw new ArgumentNullException("MatterName"); }
            // Only named, temporary matters are created, and these checks run before any server
            // call.
            if (input.Temporary == false) { throw new ArgumentNullException("Temporary"); }

            // The returned matter is the server's copy; TimeEntryModelSyncService copies its
            // MatterId onto entries that used the temporary matter.
            return _alvatiaWebApiService.AddTemporaryMatter(input.MatterName);
        }

        public override Task<Matter> Update(Matter input)
        {
            return _alvatiaWebApiService.UpdateTemporaryMatter(input.MatterId, input.MatterName);
        }

        public override Task<Matter> Delete(Matter input)
        {
            return _alvatiaWebApiService.DeleteTemporaryMatter(input.MatterId)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); return input; });
        }

        public override async Task<Matter> NoConnectionExecution(SyncItem<Matter> input)
        {
            var tempMatters = await _alvatiaWebApiService.GetTemporaryMatters();
            var matterSuggestions = await _alvatiaWebApiService.GetMatterSuggestions();

            switch (input.SyncType)
            {
                case SyncType.Insert:
                    tempMatters.Add(input.Item);
                    matterSuggestions.Response?.Add(input.Item);
                    break;
                case SyncType.Update:
                    tempMatters.RemoveAll(x => x.MatterId == input.Item.MatterId);
                    // Removing and then adding replaces the matter by id and moves it to the end
                    // of the list.
                    tempMatters.Add(input.Item);

                    matterSuggestions.Response?.RemoveAll(x => x.MatterId == input.Item.MatterId);
                    matterSuggestions.Response?.Add(input.Item);
                    break;
                case SyncType.Delete:
                    tempMatters.RemoveAll(x => x.MatterId == input.Item.MatterId);
                    matterSuggestions.Response?.RemoveAll(x => x.MatterId == input.Item.MatterId);
                    break;
            }

            // SyncManager flushes these keys after a full sync, so these offline edits last only
            // until then.
            await _cacheService.AddToCache("TemporaryMatters", tempMatters, ExpirationDays.ShortExpirationDays);
            await _cacheService.AddToCache("MatterSuggestions", matterSuggestions, ExpirationDays.ShortExpirationDays);

            return input.Item;
        }
    }
}
