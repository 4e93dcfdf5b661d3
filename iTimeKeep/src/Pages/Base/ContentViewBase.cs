using iTK_UniversalCore.ViewModels;
using Rg.Plugins.Popup.Pages;

namespace iTimeKeep
{
    /// <summary>
    /// Base of the views shown as popups over the current page (dialogs, progress).
    /// </summary>
    public abstract class ContentViewBase : PopupPage
    {
        protected ContentViewBase()
        {
        }

        protected ContentViewBase(ViewModelBase viewModel)
        {
            ViewModel = viewModel;
            BindingContext = viewModel;
        }

        public ViewModelBase ViewModel { get; }
    }

    /// <summary>
    /// A popup over a view model of type T.
    /// </summary>
    public abstract class ContentViewBase<T> : ContentViewBase where T : ViewModelBase
    {
        protected ContentViewBase()
        {
        }

        protected ContentViewBase(T viewModel) : base(viewModel)
        {
        }

        public new T ViewModel => (T)base.ViewModel;
    }
}
