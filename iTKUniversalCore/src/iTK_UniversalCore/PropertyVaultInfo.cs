/*
 * Prepares the settings vault: loads locally stored information, resets the vault if it looks
 * corrupted, then makes sure it is open. A vault whose PinSource is not the default must already
 * be open, otherwise BAD_LOGIN is returned; a default-PIN vault is opened here with the default
 * PIN.
 */
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTK_UniversalCore.Controllers;
using iTimeKeepContracts.v3;
using Splat;

namespace iTK_UniversalCore
{
    public class PropertyVaultInfo : IProperty 
    {
        readonly IApplicationController _applicationController;
        readonly IVaultService _vaultService;

        /// <summary>
        /// Null arguments are resolved from the factory.
        /// </summary>
        public PropertyVaultInfo(IVaultService vaultService = null, IApplicationController applicationController = null)
        {
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
        }

        public async System.Threading.Tasks.Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.VaultInfo}");
            // Locally stored information
            await _applicationController.LoadLocallyStoredInformation();
            this.Log().Debug("PropertyVaultInfo - ApplicationController - LoadLocallyStoredInformation");
            
            // If corrupted, or missing settings, then reset.
            if (_vaultService.AppearsCorrupted())
            {
                _vaultService.Reset();
                this.Log().Debug("PropertyVaultInfo - VaultService - Reset");
            }

            // Only the exact string "DEFAULT" selects the default path; any other PinSource,
            // including null, requires the vault to be open already.
            if (_vaultService.PinSource != "DEFAULT")
            {
                // Open the Settings Vault
                if (!_vaultService.IsVaultOpened())
                {
                    return Utils.CreateError("BAD_LOGIN", "Vault is Not Opened",
                        "The Settings Vault cannot be opened without your PIN.");
                }

                return Utils.CreateOKResponse();
            }
            
            // Use default Security Settings
            if (!_vaultService.IsVaultOpened())
            {
                // Only opened when closed, so an already open vault is left as it is.
                _vaultService.OpenVault(_vaultService.DefaultPin);
                this.Log().Debug("PropertyVaultInfo - VaultService - OpenVault");
            }

            // Continue with initializing Vault
            return Utils.CreateOKResponse();
        }
    }
}
