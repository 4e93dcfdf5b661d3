/*
 * Applies the result of an approved device registration. It clears the vault password and the
 * stored registration blob, then stores the returned authentication token and gives the web API
 * service new credentials. Finally it saves local information and the watch configuration. Each
 * dependency comes from its constructor argument or, when that is null, from Factory.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Controllers;

namespace iTK_UniversalCore
{
    public class DeviceRegistrationManager : IDeviceRegistrationManager
    {
        private IAlvatiaWebApiService _alvatiaWebApiService;
        private IVaultService _vaultService;
        private IDeviceRegistrationService _deviceRegistrationService;
        private IApplicationController _applicationController;

        public DeviceRegistrationManager(
            IAlvatiaWebApiService alvatiaWebApiService = null,
            IVaultService vaultService = null,
            DeviceContext deviceContext = null,
            IDeviceRegistrationService deviceRegistrationService = null,
            IApplicationController applicationController = null)
        {
            _deviceRegistrationService = deviceRegistrationService ?? Factory.Resolve<IDeviceRegistrationService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
        }
        public void ProcessSuccessfulRegistration(Response_CompleteDeviceRegistration registrationResults)
        {
            _vaultService.Password = ""; //password is useless after registration is approved
            _deviceRegistrationService.CompleteRegistrationBlob = ""; // blob should not be used again
            _vaultService.AuthenticationToken = registrationResults.AuthenticationToken;
            // The password was already cleared above, so these credentials carry the username, the
            // cleared password and the new token.
            _alvatiaWebApiService.SetCredentials(new AccountCredentials { UserName = _vaultService.UserName, Password = _vaultService.Password, AuthenticationToken = _vaultService.AuthenticationToken });
            // Both saves come after the vault fields change; moving them earlier would run them
            // before the new token is set.
            _applicationController.SaveLocallyStoredInformation();
            _applicationController.SaveConfigurationForWatch(false);
        }
    }
}
