/*
 * Enumerates three keyboard kinds without explicit numeric values.
 */
namespace iTK_UniversalCore.ViewModels
{
    public enum KeyboardTypes
    {
        Keyboard10th,
        Keyboard4th,
        KeyboardCalculator
    }
}
