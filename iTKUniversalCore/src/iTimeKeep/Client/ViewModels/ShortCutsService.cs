/*
 * Keeps an in-memory list of user shortcuts, loaded lazily and written through to the sync manager
 * on every change. GetShortCuts fills the list from the User-kind abbreviations in the settings'
 * global information. It then adds User abbreviations from the cached GlobalInformation response
 * whose key is not yet present. Update replaces an item by key and then goes through Add, Delete
 * removes an item locally and through the sync manager, and each change is reported to telemetry.
 * Dispose drops the list so the next read reloads it.
 */
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public class ShortCutsService : IShortCutsService, IDisposable
    {

        private readonly ISyncManager _syncManager;
        private readonly ITelemetry _telemetry;
        private readonly IPropertyService _propertyService;
        private readonly ILoadCoordinator _loadCoordinator;
        private readonly ICacheService _cacheService;
        /// <summary>
        /// Null means the list is not loaded; GetShortCuts also treats an empty list as not loaded.
        /// </summary>
        private List<ShortCut> _shortCuts;

        public ShortCutsService(ILoadCoordinator loadCoordinator = null, IPropertyService propertyService = null, ITelemetry telemetry = null, ISyncManager syncManager = null, ICacheService cacheService = null)
        {
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
            _syncManager = syncManager ?? Factory.Resolve<ISyncManager>();
            _cacheService = cacheService ?? Factory.Resolve<ICacheService>();
        }

        /// <summary>
        /// Results are ordered by Key on each call, while the underlying list keeps insertion
        /// order.
        /// </summary>
        public async Task<IEnumerable<ShortCut>> Get()
        {
            return (await GetShortCuts()).OrderBy((ShortCut x) => x.Key);
        }

        /// <summary>
        /// Update passes add or edit as eventAction.
        /// </summary>
        private async Task Add(ShortCut sc, string eventAction)
        {
            if (_shortCuts == null)
            {
                _shortCuts = new List<ShortCut>();
            }
            _shortCuts.Add(sc);
            await _syncManager.Insert<ShortCut>(sc.Key, sc);
            TrackCustomEvents.UserShortcutChanged(_telemetry, eventAction);
        }

        public async Task Delete(ShortCut sc)
        {
            // If the list was never loaded or has been disposed, nothing is removed, and neither
            // the sync delete nor telemetry happens.
            if (_shortCuts == null)
            {
                return;
            }
            _shortCuts.Remove(sc);
            await _syncManager.Delete<ShortCut>(sc.Key, sc);
            TrackCustomEvents.UserShortcutChanged(_telemetry, "delete");
        }

        public async Task Update(ShortCut sc)
        {
            string eventAction = "add";
            if (_shortCuts == null)
            {
                _shortCuts = new List<ShortCut>();
            }
            // Keys are compared with Equals, so matching is exact. An existing item with the same
            // key is removed first, which turns the action from add into edit.
            ShortCut shortCut = _shortCuts.FirstOrDefault((ShortCut x) => x.Key.Equals(sc.Key));
            if (shortCut != null)
            {
                _shortCuts.Remove(shortCut);
                eventAction = "edit";
            }
            await Add(sc, eventAction);
        }

        public async Task EnableGlobalShortCuts(bool enable)
        {
            // The setting is saved and sent before the global information load is requested, and
            // telemetry is logged only after both complete.
            await _propertyService.SetAndSendToServerAsync("MyShortcuts.UseTimeAndBillingShortcuts", enable, false);
            await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.GlobalInformation, true);
            TrackCustomEvents.GlobalShortcutsChanged(_telemetry, enable ? "enable" : "disable");
        }

        public bool IsGlobalShortCutsEnabled()
        {
            return _propertyService.UseTimeAndBillingShortcuts();
        }

        private async Task<IEnumerable<ShortCut>> GetShortCuts()
        {
            if (_shortCuts == null)
            {
                _shortCuts = new List<ShortCut>();
            }
            // Any existing item means the list counts as loaded and is returned as is, without
            // rereading settings or cache.
            if (_shortCuts.Any())
            {
                return _shortCuts;
            }
            _shortCuts = (from x in SettingsApp.Current().GlobalInfo.Abbreviations
                          where x.Kind == "User"
                          select x).ToShortCuts().ToList();
            ServiceResponse<GlobalInformation> serviceResponse = await _cacheService.GetFromCache<ServiceResponse<GlobalInformation>>("GlobalInformation");
            // Settings entries win on duplicate keys: a cached abbreviation is added only when no
            // item already in the list has its key. Because the check runs against the growing
            // list, duplicates within the cache are added once.
            foreach (ShortCut item in (from x in serviceResponse.Response.Abbreviations
                                       where x.Kind == "User"
                                       select x).ToShortCuts()
                                      .Where((ShortCut sc) => _shortCuts.All((ShortCut x) => x.Key != sc.Key)))
            {
                _shortCuts.Add(item);
            }
            return _shortCuts;
        }

        /// <summary>
        /// Only clears the cached list; the injected services are not disposed.
        /// </summary>
        public void Dispose()
        {
            _shortCuts = null;
        }
    }
}
