/*
 * Contract reporting device family and orientation as one DeviceFamilyOrientation value.
 */
namespace iTimeKeep.Client.Services
{
  public interface IDeviceFamilyOrientationService
  {
    DeviceFamilyOrientation GetDeviceFamilyOrientation();
  }
}
