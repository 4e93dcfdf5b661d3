/*
 * Derives PIN and account flags from the vault and property services and holds the user's daily
 * work hours goal. The Thrive goal is fetched once, on the first SetDailyWorkHours call, and kept
 * in _thrive until Dispose clears it. When that goal exists it overrides any value set locally.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels
{
    public class UserService : IUserService, IDisposable
    {
        public UserService(
            IPropertyService? property = null,
            IVaultService? vaultService = null,
            IAlvatiaWebApiService? alvatiaWebApiService = null)
        {
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _property = property ?? Factory.Resolve<IPropertyService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
        }

        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IVaultService _vaultService;
        private readonly IPropertyService _property;

        /// <summary>
        /// True only for a non-DEFAULT PIN source combined with a negative verification timeout.
        /// Example: PinSource "USER" with a timeout of -1 gives true.
        /// </summary>
        public bool ShouldDowngradeToDefaultPin
        {
            get
            {
                if (_vaultService.PinSource == "DEFAULT")
                    return false;
                if (_property.UserVerificationTimeoutInSeconds() >= 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// True when verification is enabled (timeout of 0 or more) but the PIN source is still
        /// "DEFAULT".
        /// </summary>
        public bool UserPinSetupPending
        {
            get
            {
                if (_property.UserVerificationTimeoutInSeconds() < 0)
                    return false;
                if (_vaultService.PinSource == "DEFAULT")
                    return true;
                return false;
            }
        }
        
        public bool HasAccountInformation
        {
            get
            {
                // Both IDs must be positive and the user name must be non-blank before any
                // authority check.
                if (_vaultService.UserId <= 0) return false;
                if (_vaultService.SubscriptionId <= 0) return false;
                if (string.IsNullOrWhiteSpace(_vaultService.UserName)) return false;
                
                // For the "Alvatia" sign-in authority, either a password or an authentication
                // token must be present; other authorities skip this check.
                if (_vaultService.SignInAuthority == "Alvatia" 
                    && string.IsNullOrWhiteSpace(_vaultService.Password) 
                    && string.IsNullOrWhiteSpace(_vaultService.AuthenticationToken)) return false;

                return true;
            }
        }

        private Response_ThrivePeriodGoal? _thrive;
        public decimal DailyWorkHours { get; private set; }

        /// <summary>
        /// If a Thrive goal exists, newValue is ignored and nothing is sent. Otherwise only a
        /// changed value is stored. With saveToServer set to false, the change stays local.
        /// </summary>
        public async Task SetDailyWorkHours(decimal newValue, bool saveToServer = true)
        {
            if (_thrive == null)
                _thrive = await _alvatiaWebApiService.GetThriveDailyGoal();

            if (_thrive.HasThriveGoal)
            {
                // Return Thrive Configure Goal.
                DailyWorkHours = _thrive.GoalHours;
            }
            else
            {
                // Example: DailyWorkHours is 8 and newValue is 7.5, so the property is set and
                // sent; passing 8 again does nothing.
                if (newValue != DailyWorkHours)
                {
                    DailyWorkHours = newValue;
                    if (saveToServer)
                        _property.SetAndSendToServer<string>("iTK.Goals.DailyWorkHours",
                            iTimeKeepUtils.DecimalToGlobalString(DailyWorkHours));
                }
            }
        }

        public bool CanChangePin
        {
            get
            {
                // Together with the two flags above, this covers each case: a non-DEFAULT source
                // can change its PIN when the timeout is 0 or more and should downgrade otherwise.
                return _vaultService.PinSource != "DEFAULT" && _property.UserVerificationTimeoutInSeconds() >= 0;
            }
        }

        public bool IsThriveDailyGoal
        {
            get
            {
                // Stays false until SetDailyWorkHours has loaded the goal.
                return _thrive != null && _thrive.HasThriveGoal;
            }
        }

        public void Dispose()
        {
            // Clearing the goal makes the next SetDailyWorkHours fetch it again.
            _thrive = null;
            DailyWorkHours = decimal.Zero;
        }
    }
}
