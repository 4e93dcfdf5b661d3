/*
 * Contract for theme colors: GetResourceColor turns a key into a Color, the named properties give
 * colors as strings, and LoadTheme selects a theme.
 */
using System.Drawing;

namespace iTimeKeep
{
  public interface IDesignService
  {
    Color GetResourceColor(string colorKey);

    string PrimaryAccentColor { get; }
    string SecondaryAccentColor { get; }
    string PrimaryWarningColor { get; }
    string MonthToDateColor { get; }
    string MediumGray { get; }
    string NonBillableColor { get; }
    string Draft { get; }
    void LoadTheme(string theme);
  }
}
