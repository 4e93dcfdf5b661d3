/*
 * Names two box categories: attention required, or other.
 */
namespace iTK_UniversalCore.ViewModels
{
    public enum BoxViewModelType
    {
        AttentionRequired,
        Other,
    }
}
