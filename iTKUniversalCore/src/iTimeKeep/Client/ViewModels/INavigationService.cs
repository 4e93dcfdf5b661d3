/*
 * Controls app navigation through restart, advance, suspend and resume, and IsNavigationSuspended
 * reports whether navigation is currently suspended.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public interface INavigationService
    {
        Task RestartApp(bool clearVault = false);

        Task NavigateNext(bool log = false);

        void SuspendNavigation();

        Task ResumeNavigation();

        bool IsNavigationSuspended { get; }
        void ResetNavigation();
    }
}
