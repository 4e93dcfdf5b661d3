/*
 * Sends shortcut changes to the web API and keeps the cached global information, whose
 * Abbreviations list holds the shortcuts, in step with them. Server inserts and deletes run the
 * API call, then flush and reload global information, and only then surface the API outcome.
 * Updates make no call and return the item unchanged. Offline, the cached copy is edited directly
 * and a reload is requested without flushing, so the edited copy stays in the cache.
 */
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTimeKeep.Client.Services;
using iTK_UniversalCore;


namespace iTimeKeep.Client.ViewModels
{
    public class ShortCutsSyncService : SyncService<ShortCut>
    {
        private readonly ICacheService _cacheService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ILoadCoordinator _loadCoordinator;

        public ShortCutsSyncService(IAlvatiaWebApiService alvatiaWebApiService = null, ILoadCoordinator loadCoordinator = null, ICacheService cacheService = null)
        {
            _cacheService = cacheService ?? Factory.Resolve<ICacheService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
        }

        /// <summary>
        /// SyncManager drains services in ascending priority, so this runs after time entries (1)
        /// and temporary matters (10).
        /// </summary>
        public override int SyncPriority => 100;

        /// <summary>
        /// Global information is reloaded whether SaveShortCut succeeded or failed; a server fault
        /// then reaches the caller, so the entry stays queued.
        /// </summary>
        public override Task<ShortCut> Insert(ShortCut input)
        {
            var call = _alvatiaWebApiService.SaveShortCut(input);
            return call.ContinueWith(task => ReloadGlobalInfo(true)).Unwrap()
                .ContinueWith(task => { call.GetAwaiter().GetResult(); return input; });
        }

        public override Task<ShortCut> Update(ShortCut input)
        {
            // Updates are not sent anywhere; the item comes back as given, so a queued update is
            // simply treated as done.
            return Task.FromResult(input);

        }

        public override Task<ShortCut> Delete(ShortCut input)
        {
            // Same shape as Insert: the reload runs even if the delete failed, and the final
            // continuation rethrows that failure.
            var call = _alvatiaWebApiService.DeleteShortCut(input);
            return call.ContinueWith(task => ReloadGlobalInfo(true)).Unwrap()
                .ContinueWith(task => { call.GetAwaiter().GetResult(); return input; });
        }

        public override Task<ShortCut> NoConnectionExecution(SyncItem<ShortCut> input)
        {
            return NoConnectionHandler(input)
                .ContinueWith(task => ReloadGlobalInfo())
                .ContinueWith(task => input.Item);
        }

        private async Task NoConnectionHandler(SyncItem<ShortCut> input)
        {
            // Expects the global information response to be in the cache; the shortcuts live in
            // its Abbreviations list.
            var allShortCuts = (await _cacheService.GetFromCache<ServiceResponse<GlobalInformation>>("GlobalInformation")).Response;

            switch (input.SyncType)
            {
                case SyncType.Insert:
                    allShortCuts.Abbreviations.Add(new ExpadingAbbreviation{Anchor = input.Item.Key, ExpandedText = input.Item.Text, Kind = "User"});
                    break;
                case SyncType.Delete:
                    // Only user-kind entries with this anchor are removed; other kinds sharing the
                    // anchor stay.
                    allShortCuts.Abbreviations.RemoveAll(x => x.Anchor == input.Item.Key && x.Kind == "User");
                    break;
            }

            // Every sync type, Update included, rewrites the cache entry with an OK status and a
            // short expiry.
            await _cacheService.AddToCache("GlobalInformation", new ServiceResponse<GlobalInformation>
                {
                    Status = new GenericError
                    {
                        ErrorCode = "OK"
                    },
                    Response = allShortCuts
                }, ExpirationDays.ShortExpirationDays);
        }

        /// <summary>
        /// After a server change the cached global information is dropped first: the cache hands back
        /// what it holds (and refreshes it in the background), which would not have the change yet.
        /// </summary>
        private async Task ReloadGlobalInfo(bool changedOnServer = false)
        {
            if (changedOnServer)
                _cacheService.FlushCache("GlobalInformation");
            await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.GlobalInformation, true);
        }
    }
}
