/*
 * Fetches four goal-related property values for the current principal and applies only the daily
 * work hours to the user service.
 */
using System.Collections.Generic;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using Splat;

namespace iTK_UniversalCore
{
    public class PropertyPropertiesForPrincipal : IProperty
    {
        readonly IAlvatiaWebApiService _alvatiaWebApiService;
        readonly IUserService _userService;

        /// <summary>
        /// Either service may be injected; null arguments are resolved from the factory.
        /// </summary>
        public PropertyPropertiesForPrincipal(IAlvatiaWebApiService alvatiaWebApiService = null, IUserService userService = null)
        {
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _userService = userService ?? Factory.Resolve<IUserService>();
        }

        public async System.Threading.Tasks.Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.Properties_ForPrincipal}");
            var toLoad = new List<string>
            {
                "iTK.Goals.DailyWorkHours", 
                "iTK.Goals.MonthlyWorkHours",
                "iTK.Goals.AverageDailyWorkHours",
                "iTK.Goals.AverageMonthlyWorkHours"
            };

            var propertiesResponse = await _alvatiaWebApiService.GetPropertyValues(toLoad, true);
            // A failed fetch returns its status before the user service is touched.
            if (iTimeKeepUtils.IsError(propertiesResponse.Status)) return propertiesResponse.Status;
            
            // ReadDecimalFromProperties receives decimal.Zero as its fallback; the other three
            // fetched values are not applied here.
            await _userService.SetDailyWorkHours(propertiesResponse.ReadDecimalFromProperties("iTK.Goals.DailyWorkHours", decimal.Zero), false);
            
            return propertiesResponse.Status;
        }
    }
}
