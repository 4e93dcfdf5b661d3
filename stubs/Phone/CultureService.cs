// Stands in for the phone's locale service (not available here): the device culture is the
// machine's culture as it was when first asked; SetCulture makes a culture the app's culture.
using System.Globalization;
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class CultureService : ICultureService
    {
        internal static readonly CultureInfo MachineCulture = CultureInfo.CurrentCulture;

        public CultureInfo GetDeviceCulture() => MachineCulture;

        public void SetCulture(CultureInfo cultureInfo)
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
        }
    }
}
