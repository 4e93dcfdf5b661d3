/*
 * Manages a stack of view models: push, pop, replace, reset to a new root or pop to root, modal
 * views, turning popups off and on, navigation from a widget, and a subscription check.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep.Client.ViewModels
{
    public interface IViewManager
    {
        Task OpenModalView(ModalContent content);

        Task PushView(ViewModelBase theViewModel);

        Task PopView(ViewModelBase instance);

        Task ReplaceView(ViewModelBase theViewModel);

        Task ReplaceStack(ViewModelBase newViewModel);

        Task UpdateTopView();

        /// <summary>
        /// Returns the navigation stack as a List of ViewModelBase.
        /// </summary>
        List<ViewModelBase> GetNavigationStack();

        ViewModelBase GetLastViewModelInStackNavigation();

        Task DisablePopups();

        Task EnablePopups();

        Task PopToRootAsync();

        Task NavigationFromWidget(ViewModelBase newViewModel);

        Task<bool> ForceSelectSubscription();
    }
}
