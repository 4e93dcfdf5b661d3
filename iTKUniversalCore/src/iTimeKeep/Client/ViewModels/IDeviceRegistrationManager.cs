/*
 * Takes the response of a completed device registration and returns nothing.
 */
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels
{
    public interface IDeviceRegistrationManager
    {
        void ProcessSuccessfulRegistration(Response_CompleteDeviceRegistration registrationResults);
    }
}
