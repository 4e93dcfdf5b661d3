/*
 * Lists three visibility states: Visible, Hidden and Collapsed.
 */
namespace iTK_UniversalCore.ViewModels
{
    public enum VisibilityStyles
    {
        Visible, Hidden, Collapsed
    }
}
