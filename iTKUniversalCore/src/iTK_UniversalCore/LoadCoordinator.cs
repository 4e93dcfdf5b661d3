using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeepContracts.v3;
using static ElvaVik.iTimeKeep.WebServices.Utils;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Loads each LoadType at most once and caches its result until Reset or a forced reload. The
    /// list and the response cache are kept apart so a failed load stays cached without being
    /// counted as loaded.
    /// </summary>
    public class LoadCoordinator : ILoadCoordinator
    {
        public enum LoadType
        {
            PlatformServices = 1,
            VaultInfo = 2,
            AccountInfo = 3,
            Subscription = 4,
            Properties = 5,
            GlobalInformation = 6,
            MatterSuggestions = 7,
            EULAText = 8,
            Principals = 9,
            Delegates = 10,
            PendingDelegateRequests = 11,
            Properties_ForPrincipal = 12,
        }

        /// <summary>
        /// Plain List with no lock: MarkAsLoaded and IsLoaded are only consistent when callers do
        /// not run them at the same time.
        /// </summary>
        private readonly List<LoadType> _loaded;
        private readonly CustomConcurrentDictionary<LoadType, GenericError> _loadResponses;
        private readonly PropertiesProvider _propertiesProvider;

        #region Constructor

        public LoadCoordinator()
        {
            _propertiesProvider = new PropertiesProvider();
            _loaded = new List<LoadType>();
            _loadResponses = new CustomConcurrentDictionary<LoadType, GenericError>();
        }

        #endregion

        #region IsLoaded Methods

        /// <summary>
        /// Mark a LoadType as loaded so we don't attempt to load it again
        /// </summary>
        public void MarkAsLoaded(LoadType loaded)
        {
            // The check keeps the list free of duplicates, so Contains stays a plain membership
            // test.
            if (IsLoaded(loaded)) return;
            _loaded.Add(loaded);
        }

        /// <summary>
        /// Check is a LoadType has already been loaded
        /// </summary>
        public bool IsLoaded(LoadType loaded)
        {
            return _loaded.Contains(loaded);
        }

        #endregion

        #region LoadResponse Methods

        private GenericError GetLoadResponse(LoadType loaded)
        {
            return _loadResponses.GetValueOrDefault(loaded);
        }

        private void SetLoadResponse(LoadType loaded, GenericError response)
        {
            _loadResponses.AddOrUpdate(loaded, response);
        }

        #endregion

        /// <summary>
        /// Resets the list of loaded services / types
        /// </summary>
        public void Reset()
        {
            _loaded.Clear();
            _loadResponses.Clear();
        }

        /// <summary>
        /// Checks if all load types in a list have already been loaded
        /// </summary>
        public bool AreAllLoaded(List<LoadType> services)
        {
            foreach (var type in services)
            {
                if (!IsLoaded(type))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Ensures a specific load type is loaded
        /// </summary>
        /// <param name="loadType">The LoadType to ensure is loaded. See LoadType Enum</param>
        /// <param name="forceReload">If you wish to reload a LoadType that is loaded, set to true</param>
        public async Task<GenericError> EnsureLoadType(LoadType loadType, bool forceReload = false)
        {
            // A loaded type with no force returns a new OK response, not the cached one.
            if (IsLoaded(loadType) && !forceReload)
                return CreateOKResponse();

            // A cached error is returned again without another fetch, so a failed type stays
            // failed until forceReload or Reset.
            if (GetLoadResponse(loadType) == null || forceReload)
            {
                var loadResponse = await _propertiesProvider.GetPropertiesResponseByType(loadType);
                SetLoadResponse(loadType, loadResponse);
            }

            var response = GetLoadResponse(loadType);

            // An error response is cached but never marked as loaded, so IsLoaded stays false for
            // it.
            if (iTimeKeepUtils.IsError(response))
            {
                return response;
            }

            MarkAsLoaded(loadType);

            return response;
        }

        /// <summary>
        /// Ensures all services or types are loaded
        /// </summary>
        /// <param name="services">The LoadTypes to ensure are loaded. See LoadType Enum</param>
        public async Task<GenericError> EnsureLoad(List<LoadType> services, bool forceReload = false)
        {
            var result = CreateOKResponse();

            foreach (var s in services)
            {
                result = await EnsureLoadType(s, forceReload);

                if (iTimeKeepUtils.IsError(result))
                {
                    return result;
                }
            }

            return result;
        }
    }
}
