/*
 * Maps each load type to a factory for the loader that fetches it, and runs the matching loader on
 * request, returning its GenericError. A new loader is built on every call, so the loaders shown
 * here resolve their services through Factory at that moment rather than keeping them across
 * loads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class PropertiesProvider
    {
        /// <summary>
        /// Keyed by load type; each value creates a fresh loader rather than returning a shared
        /// instance.
        /// </summary>
        readonly Dictionary<LoadCoordinator.LoadType, Func<IProperty>> _propertyServices;

        public PropertiesProvider()
        {
            _propertyServices = new Dictionary<LoadCoordinator.LoadType, Func<IProperty>>() 
            {
                { LoadCoordinator.LoadType.PlatformServices, () => new PropertyPlatformServices() },
                { LoadCoordinator.LoadType.VaultInfo, () => new PropertyVaultInfo()},
                { LoadCoordinator.LoadType.AccountInfo, () => new PropertyAccountInfo()},
                { LoadCoordinator.LoadType.Subscription, () => new PropertySubscription()},
                { LoadCoordinator.LoadType.Principals, () => new PropertyPrincipals()},
                { LoadCoordinator.LoadType.Properties, () => new PropertyAlvatiaProperties()},
                { LoadCoordinator.LoadType.GlobalInformation, () => new PropertyGlobalInformation()},
                { LoadCoordinator.LoadType.MatterSuggestions, () => new PropertyMatterSuggestions()},
                { LoadCoordinator.LoadType.EULAText, () => new PropertyEulaText()},
                { LoadCoordinator.LoadType.Delegates, () => new PropertyDelegates()},
                { LoadCoordinator.LoadType.PendingDelegateRequests, () => new PropertyPendingDelegateRequests()},
                { LoadCoordinator.LoadType.Properties_ForPrincipal, () => new PropertyPropertiesForPrincipal()}
            };
        }

        public async Task<GenericError> GetPropertiesResponseByType(LoadCoordinator.LoadType type)
        {
            // A type with no entry, or a null factory, falls through to the exception instead of
            // producing a GenericError.
            if (_propertyServices.TryGetValue(type, out var retriever) && retriever != null)
            {
                return await retriever().LoadProperty();
            }
            
            // Unregistered types therefore surface as an exception carrying the type name.
            throw new Exception($"No Property loader registered at PropertiesProvider for type: {type.ToString()}");
        }
    }
}
