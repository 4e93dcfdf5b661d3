/*
 * Gives three choices of what to raise after keyboard processing, one of which is None.
 */
namespace iTK_UniversalCore.ViewModels
{
    public enum ProcessKeyboardRaiseMethods
    {
        RefreshButtons, 
        NotifyValueFormat,
        None
    }
}
