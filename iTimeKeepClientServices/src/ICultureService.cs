/*
 * Contract for reading the device culture and applying a given CultureInfo.
 */
using System.Globalization;

namespace iTimeKeep.Client.Services
{
  public interface ICultureService
  {
    CultureInfo GetDeviceCulture();
    void SetCulture(CultureInfo cultureInfo);
  }
}
