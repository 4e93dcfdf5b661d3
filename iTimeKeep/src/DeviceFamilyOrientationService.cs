/*
 * Classifies the device by comparing its reported width and height with fixed point sizes.
 */
using iTimeKeep.Client.Services;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class DeviceFamilyOrientationService : IDeviceFamilyOrientationService
    {
        private readonly IDeviceService deviceService;

        public DeviceFamilyOrientationService(
            IDeviceService deviceService = null)
        {
            this.deviceService = deviceService ?? Client.Factory.Resolve<IDeviceService>();
        }

        public DeviceFamilyOrientation GetDeviceFamilyOrientation()
        {
            // Checks run in order and a later match overwrites an earlier one; for example, width
            // 414 with height 320 ends as PhoneLandscapeDownX. Only exact values match, so any
            // other size stays Unknown.
            var result = DeviceFamilyOrientation.Unknown;
            if (deviceService.Height.Equals(375))
                result = DeviceFamilyOrientation.PhonePortrait;
            if (deviceService.Width.Equals(414))
                result = DeviceFamilyOrientation.PhoneLandscapeUp;
            if (deviceService.Height.Equals(414))
                result = DeviceFamilyOrientation.PhoneLandscapeDown;
            if (deviceService.Width.Equals(320))
                result = DeviceFamilyOrientation.PhoneLandscapeUpX;
            if (deviceService.Height.Equals(320))
                result = DeviceFamilyOrientation.PhoneLandscapeDownX;
            // Tablet results need both dimensions to match, unlike the phone checks.
            if (deviceService.Width.Equals(768))
            {
                if (deviceService.Height.Equals(1024))
                    result = DeviceFamilyOrientation.TabletPortrait;
            }
            if (deviceService.Width.Equals(1024))
            {
                if (deviceService.Height.Equals(768))
                    result = DeviceFamilyOrientation.TabletLandscape;
            }

            return result;
        }
    }
}
