/*
 * Reads the device culture from the culture service and applies it as that service's current
 * culture.
 */
using iTimeKeep.Client.Services;

namespace iTimeKeep.Client.ViewModels.Extensions
{
	public static class CultureServiceExtensions
	{
		public static void SetCurrentCulture(this ICultureService cultureService)
		{
			var deviceCulture = cultureService.GetDeviceCulture();
			cultureService.SetCulture(deviceCulture);
		}
	}
}
