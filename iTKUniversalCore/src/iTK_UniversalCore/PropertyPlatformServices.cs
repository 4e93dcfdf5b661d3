/*
 * Checks that each platform-specific service the core depends on is registered with the factory,
 * and reports the first missing one as a FAILED error. The checks run in a fixed order and stop at
 * the first gap, so if both the system timer and telemetry services are missing, only the timer is
 * reported. Nothing is awaited, so results are wrapped in completed tasks.
 */
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using Splat;
using System.Threading.Tasks;

namespace iTK_UniversalCore
{
    public class PropertyPlatformServices : IProperty
    {
        /// <summary>
        /// Resolving is only a presence test; the resolved instances are discarded.
        /// </summary>
        public Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.PlatformServices}");

            if (Factory.Resolve<ISecureStorage>() == null)
            {
                return Task.FromResult(Utils.CreateError("FAILED", "Missing Secure Storage Service", "Please provide a service implementation for this platform."));
            }

            if (Factory.Resolve<ISystemTimer>() == null)
            {
                return Task.FromResult(Utils.CreateError("FAILED", "Missing System Timer Service", "Please provide a service implementation for this platform."));
            }
            
            if (Factory.Resolve<ITelemetry>() == null)
            {
                return Task.FromResult(Utils.CreateError("FAILED", "Missing Telemetry Service", "Please provide a service implementation for this platform."));
            }
            
            if (Factory.Resolve<IViewManager>() == null)
            {
                return Task.FromResult(Utils.CreateError("FAILED", "Missing View Manager Service", "Please provide a service implementation for this platform."));
            }

            if (Factory.Resolve<ICryptography>() == null)
            {
                return Task.FromResult(Utils.CreateError("FAILED", "Missing Cryptography Service", "Please provide a service implementation for this platform."));
            }
            
            if (Factory.Resolve<IWearableSecureStorage>() == null)
            {
                return Task.FromResult(Utils.CreateError("FAILED", "Missing Wearable Secure Storage Service", "Please provide a service implementation for this platform."));
            }

            // Reached only when all six services resolve to non-null.
            return Task.FromResult(Utils.CreateOKResponse());
        }
    }
}
