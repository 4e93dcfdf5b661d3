/*
 * Drives Xamarin.Forms navigation for view models: pages are built from a view model, pushed as
 * modal or normal pages, popped, swapped in as the app's main page, and disposed once they leave
 * the stack. All operations read the current INavigation through the nav property, and
 * GetNavigationStack turns its pages back into view models that PopView, ReplaceView and
 * ReplaceStack compare against. A popup flag, toggled by DisablePopups and EnablePopups, is what
 * CanShowModal reports. Platform subclasses override the virtual members, and DissmisPopUp must be
 * overridden because the base version throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels.Extensions;
using Xamarin.Forms;
using Splat;

namespace iTimeKeep
{
    public class FormsViewManager : IViewManager, IEnableLogger
    {
        readonly ITelemetry _telemetry;
        readonly ICrossDialog _crossDialog;
        /// <summary>
        /// Starts true; it is only changed by DisablePopups and EnablePopups, and only CanShowModal
        /// reads it.
        /// </summary>
        bool canShowPopUps;
        /// <summary>
        /// Starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event OnPagePushedEventHandler OnPagePushed = vm => { };

        /// <summary>
        /// Resolved again on every access, so code that must keep the old stack reads it before
        /// Application.Current.MainPage is replaced.
        /// </summary>
        protected INavigation nav => NavHelper.GetFormsNavigation();

        public FormsViewManager(ITelemetry telemetry = null, ICrossDialog crossDialog = null)
        {
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _crossDialog = crossDialog ?? Factory.Resolve<ICrossDialog>();
            canShowPopUps = true;
        }

        /// <summary>
        /// Any popup already showing is dismissed before further popups are blocked, so
        /// DissmisPopUp must be overridden or this throws.
        /// </summary>
        public async Task DisablePopups()
        {
            DissmisPopUp();
            await Task.Run(() => canShowPopUps = false);
        }

        public async Task EnablePopups()
        {
            await Task.Run(() => canShowPopUps = true);
        }

        public Task OpenModalView(ModalContent content)
        {
            return _crossDialog.ShowDialog(content);
        }

        protected virtual void DissmisPopUp()
        {
            throw new Exception("Implement the method in the native platform");
        }

        protected bool CanShowModal(ModalContent content)
        {
            return canShowPopUps;
        }

        public virtual Task UpdateTopView()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// The page is built from the view model when none is given, and it is pushed modally if
        /// either modal check holds; the modal push ignores animated. OnPagePushed fires only after
        /// a successful push. Failures are shown in an OK dialog and sent to telemetry instead of
        /// being rethrown.
        /// </summary>
        protected virtual async Task PushPage(ViewModelBase vm, Page page = null, bool animated = true)
        {
            try
            {
                this.Log().Debug($"Pushing vm: {vm.GetType().Name}");
                page = page ?? vm.CreatePageFromViewModel();

                if (page.IsModal() || page.IsTabletModal())
                {
                    await nav.PushModalAsync(page);
                }
                else
                {
                    await nav.PushAsync(page, animated);
                }
                this.OnPagePushed(vm);
            }
            catch (Exception rx)
            {
                await OpenModalView(ModalFactory.Ok("Error", rx.Message));
                _telemetry.TrackException(rx);
            }
        }

        public virtual Task PushView(ViewModelBase vm)
        {
            return PushPage(vm);
        }

        /// <summary>
        /// Pages for the protective and PIN view models are popped without animation, and every
        /// other type is popped with animation.
        /// </summary>
        public virtual async Task PopView(ViewModelBase instance)
        {
            var types = new Type[] { typeof(ProtectiveViewModel), typeof(UserPINViewModel), typeof(UserPINBiometricViewModel) };
            await PopView(instance, !types.Contains(instance.GetType()));
        }

        /// <summary>
        /// The view model's before-pop command always runs first. If any modal is open, the top
        /// modal is popped and disposed whatever instance was passed. Otherwise a page is popped
        /// only when instance is the last view model in the stack, so a stale request does nothing.
        /// </summary>
        protected async Task PopView(ViewModelBase instance, bool animated = true)
        {
            this.Log().Debug($"Popping view {instance.GetType().Name}");
            await instance.ExecuteBeforePopViewCommand.ExecuteAsync(null);
            if (nav.ModalStack.IsNotNullOrEmpty())
            {
                var page = await nav.PopModalAsync();
                (page as ContentPageBase)?.Dispose();
                return;
            }
            var vms = GetNavigationStack();
            if (vms.Any() && vms.Last() == instance)
            {
                var page = await nav.PopAsync(animated);
                // The popped page is removed again if it is still in the stack, and it is then
                // disposed.
                if (nav.NavigationStack.Contains(page))
                    nav.RemovePage(page);

                (page as ContentPageBase)?.Dispose();
            }
        }

        public void PrintPageStack()
        {
            var stack = $"Current page stack: {nav.NavigationStack.Select(p => p.GetType().Name).Aggregate((a, b) => a + ' ' + b)}";
        }

        public void PrintStack()
        {
            var stack = $"Current stack: {GetNavigationStack().Select(vm => vm.Name).Aggregate((a, b) => a + ' ' + b)}";
        }

        /// <summary>
        /// Pops whatever view model GetNavigationStack reports last, which is the top modal when
        /// one is open, and then pushes the new page in its place.
        /// </summary>
        public virtual async Task ReplaceView(ViewModelBase vm)
        {
            await PopView(GetNavigationStack().Last());
            var page = vm.CreatePageFromViewModel();
            await PushPage(vm, page);
        }

        /// <summary>
        /// Modals are closed first, and then the new page's kind decides the path. The add-time
        /// widget and splash pages become the main page wrapped in a NavigationPage, while home
        /// pages become the main page unwrapped. Any other page is pushed and every page below it
        /// is removed. Errors are sent as a full log trace and rethrown.
        /// </summary>
        public virtual async Task ReplaceStack(ViewModelBase newViewModel)
        {
            try
            {
                this.Log().Debug("Checking for modal views");
                if (nav.ModalStack.IsNotNullOrEmpty())
                {
                    this.Log().Debug("There's a modal view");
                    // The view models are collected before any popping because each PopView
                    // changes the ModalStack being enumerated.
                    var vms = new List<ViewModelBase>();
                    foreach (var page in nav.ModalStack)
                    {
                        this.Log().Debug($"Popping Modal view {(page as ContentPageBase).ViewModel.GetType().Name}");
                        vms.Add((page as ContentPageBase).ViewModel);
                    }
                    foreach (var vm in vms)
                    {
                        await PopView(vm);
                    }
                }
                var NewPage = newViewModel.CreatePageFromViewModel();
                if (newViewModel.GetType() == typeof(AddTimeWidgetViewModel))
                {
                    this.Log().Debug("Navigating to AddTimeWidget view");
                    // The old stack is read before MainPage changes, so its pages can be cleaned
                    // up afterwards.
                    var TempStack = nav.NavigationStack;
                    var AddPage = new NavigationPage(NewPage);
                    Application.Current.MainPage = AddPage;
                    CleanStackAndDisposePages(TempStack);
                    return;
                }
                if (NewPage is HomePage || NewPage is HomePageTablet)
                {
                    this.Log().Debug("Navigating to Home");
                    var TempStack = nav.NavigationStack;
                    Application.Current.MainPage = NewPage;
                    CleanStackAndDisposePages(TempStack);
                    return;
                }
                if (NewPage is SplashPage)
                {
                    this.Log().Debug("Navigating to Splash view");
                    var TempStack = nav.NavigationStack;
                    var SplashPage = new NavigationPage((Page)NewPage);
                    Application.Current.MainPage = SplashPage;
                    CleanStackAndDisposePages(TempStack);
                    return;
                }
                this.Log().Debug($"Navigating to: {NewPage.GetType().Name}");
                await PushPage(newViewModel, NewPage);
                // For example, pushing D onto [A, B, C] gives [A, B, C, D], and Take(Count - 1)
                // removes and disposes A, B and C. ToList copies the list first, so the removals
                // do not change the sequence being iterated.
                CleanStackAndDisposePages(nav.NavigationStack.Take(nav.NavigationStack.Count - 1).ToList());
            }
            catch (Exception ex)
            {
                Factory.Resolve<ITelemetry>().SendFullLogTrace(ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Pages are removed only if the current navigation stack still holds them, but each page
        /// in the list is disposed when it derives from ContentPageBase.
        /// </summary>
        private void CleanStackAndDisposePages(IReadOnlyList<Page> stackToRemove)
        {
            if (stackToRemove.Count > 0)
            {
                this.Log().Debug("Clear the navigation stack");
                foreach (var PageToRemove in stackToRemove)
                {
                    this.Log().Debug($"Clear the navigation stack {PageToRemove.GetType().Name}");
                    if (nav.NavigationStack.Contains(PageToRemove))
                    {
                        nav.RemovePage(PageToRemove);
                    }
                    (PageToRemove as ContentPageBase)?.Dispose();
                }
            }
        }

        /// <summary>
        /// Keeps only pages whose type strictly derives from ContentPageBase, in stack order. The
        /// top modal's view model is added last when it is a ContentPageBase, so Last() gives the
        /// view model the user currently sees.
        /// </summary>
        public virtual List<ViewModelBase> GetNavigationStack()
        {
            var viewModelStackNavigation = nav.NavigationStack.Where(p => p.GetType().GetTypeInfo().IsSubclassOf(typeof(ContentPageBase)))
                                                              .Select(p => (p as ContentPageBase).ViewModel).ToList();
            if (nav.ModalStack.Any())
            {
                var contentPage = nav.ModalStack.LastOrDefault() as ContentPageBase;
                if (contentPage != null)
                {
                    viewModelStackNavigation.Add(contentPage.ViewModel);
                }
            }
            return viewModelStackNavigation;
        }

        public ViewModelBase GetLastViewModelInStackNavigation()
        {
            // Unlike GetNavigationStack, this ignores modals and returns null when no matching
            // page exists.
            return (nav.NavigationStack.LastOrDefault(p => p.GetType().GetTypeInfo().IsSubclassOf(typeof(ContentPageBase))) as ContentPageBase)?.ViewModel;
        }

        /// <summary>
        /// Does nothing unless a page for MyTimeViewModel is in the stack. Otherwise all modals are
        /// popped and disposed, and pages are removed from the bottom until the first page of that
        /// page's type. For example, [Login, MyTime, Detail] loses Login, and PopToRootAsync then
        /// pops Detail, leaving MyTime as the root.
        /// </summary>
        public async Task PopToRootAsync()
        {
            var pageToSeek = nav.NavigationStack.FirstOrDefault(x => (x as ContentPageBase).ViewModel.GetType() == typeof(MyTimeViewModel));
            if(pageToSeek == null)
                return;
            if (nav.ModalStack.IsNotNullOrEmpty())
            {
                while (nav.ModalStack.Count > 0)
                {
                    var p = await nav.PopModalAsync();
                    (p as ContentPageBase).Dispose();
                }
            }
            foreach (var page in nav.NavigationStack)
            {
                if (page.GetType() == pageToSeek.GetType())
                    break;
                nav.RemovePage(page);
                (page as ContentPageBase).Dispose();
            }
            // On Android only, the code waits half a second before the final pop.
            if (Device.RuntimePlatform == Device.Android)
            {
                await Task.Delay(500);
            }
            await nav.PopToRootAsync();
        }

        /// <summary>
        /// Acts only for AddTimeWidgetViewModel. With pages already on the stack it is pushed
        /// normally, and otherwise it becomes the main page inside a NavigationPage.
        /// </summary>
        public async Task NavigationFromWidget(ViewModelBase newViewModel)
        {
            if (newViewModel.GetType() != typeof(AddTimeWidgetViewModel))
            {
                return;
            }


            if(nav.NavigationStack.Any())
            {
                await PushView(newViewModel);
                return;
            }

            var NewPage = newViewModel.CreatePageFromViewModel();
            this.Log().Debug("Navigating to AddTimeWidget view");
            var TempStack = nav.NavigationStack;
            var AddPage = new NavigationPage(NewPage);
            Application.Current.MainPage = AddPage;
            CleanStackAndDisposePages(TempStack);
        }

        /// <summary>
        /// The base version always reports true, and subclasses may override it.
        /// </summary>
        public virtual Task<bool> ForceSelectSubscription()
        {
            return Task.FromResult(true);
        }
    }
}
