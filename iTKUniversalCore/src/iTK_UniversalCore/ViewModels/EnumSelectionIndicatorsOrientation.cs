/*
 * Explicit values run from 0 to 2, and 0 is DisableIndicatorOrientation, which is the enum's
 * default value.
 */
namespace iTK_UniversalCore.ViewModels
{
    public enum EnumSelectionIndicatorsOrientation
    {
        DisableIndicatorOrientation = 0,
        Left = 1,
        Right = 2
    }
}
