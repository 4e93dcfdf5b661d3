/*
 * An empty observable view model with no state or behavior.
 */
namespace iTimeKeep.Client.ViewModels
{
    public class TimeKeepViewModelSimplified : iTK_UniversalCore.ObservableObject
    {
        public TimeKeepViewModelSimplified()
        {
        }
    }
}
