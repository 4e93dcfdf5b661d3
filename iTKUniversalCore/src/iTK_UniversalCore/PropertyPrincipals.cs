/*
 * Refreshes the delegation manager's list of principals from the web API, skipping the call when
 * the user can act as principal but not as delegate.
 */
using ElvaVik.iTimeKeep.WebServices;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using Splat;

namespace iTK_UniversalCore
{
    public class PropertyPrincipals : IProperty
    {
        readonly IDelegationManager _delegationManager;
        readonly IAlvatiaWebApiService _alvatiaWebApiService;

        /// <summary>
        /// Optional arguments allow injecting services; nulls fall back to the factory at
        /// construction.
        /// </summary>
        public PropertyPrincipals(IAlvatiaWebApiService alvatiaWebApiService = null, IDelegationManager delegationManager = null)
        {
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
        }

        public async System.Threading.Tasks.Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.Principals}");
            if (_delegationManager.CanActAsPrincipal && !_delegationManager.CanActAsDelegate)
            { 
                // Skip long list loads if not needed
                return Utils.CreateOKResponse();
            }
            var getResponse = await _alvatiaWebApiService.GetPrincipals();
            // On an error status the existing list is left untouched and that status is returned.
            if (iTimeKeepUtils.IsError(getResponse.Status)) return getResponse.Status;
            
            // The list is cleared and refilled in place, so code holding a reference to it sees
            // the new contents.
            _delegationManager.AllPrincipals.Clear();
            _delegationManager.AllPrincipals.AddRange(getResponse.Response);
            var count = _delegationManager.AllPrincipals.Any();
            
            return getResponse.Status;
        }
    }
}
