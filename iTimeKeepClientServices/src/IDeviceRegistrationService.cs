/*
 * Contract for device registration state: pending or required registration, verification-only
 * status, the old token and completion blob, and automatic renewal preparation and completion.
 */
namespace iTimeKeep.Client.Services
{
  public interface IDeviceRegistrationService
  {
    bool PendingDeviceRegistration();
    bool RequireDeviceRegistration { get; set; }


    string OldAuthenticationToken { get; set; }
    void PrepareToAutoRenewDeviceRegistration();
    void RenewalCompleted();
    bool TryAutoRenewal { get; set; }

    string CompleteRegistrationBlob { get; set; }
    bool PendingVerificationOnly { get; }

  }
}
