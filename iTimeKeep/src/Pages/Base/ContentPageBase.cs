using System;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Base of the app's pages: joins a page to its view model. The view model is the binding
    /// context; it is loaded the first time the page appears, told each time the page appears
    /// (after the load the first time), closed when the page is disposed, and its busy requests
    /// show the progress indicator.
    /// </summary>
    public abstract class ContentPageBase : ContentPage, IDisposable
    {
        private bool _viewLoaded;

        protected ContentPageBase()
        {
        }

        protected ContentPageBase(ViewModelBase viewModel)
        {
            ViewModel = viewModel;
            BindingContext = viewModel;
            viewModel.OnBusyIndicatorRequested += ViewModel_OnBusyIndicatorRequested;
            Appearing += View_Loaded;
        }

        public ViewModelBase ViewModel { get; }

        public bool IsLandScape => Width > Height;

        public bool IsiPad => Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet;

        /// <summary>
        /// Whether the menu of the home page opens with a swipe.
        /// </summary>
        public bool IsGestureEnabled
        {
            get { return NavHelper.GetHomePage()?.IsGestureEnabled ?? false; }
            set { var home = NavHelper.GetHomePage(); if (home != null) home.IsGestureEnabled = value; }
        }

        /// <summary>
        /// Raised with the page's height whenever its size changes.
        /// </summary>
        public event Action<double> OnScreenSizeChanged;

        public virtual async void View_Loaded(object sender, EventArgs e)
        {
            if (ViewModel == null)
                return;

            if (!_viewLoaded)
            {
                _viewLoaded = true;
                await ViewModel.LoadView.ExecuteAsync();
            }
            await ViewModel.ExecuteAlwaysOnAppearing();
        }

        public virtual void View_Closing(object sender, EventArgs e)
        {
            ViewModel?.CloseView.ExecuteAsync();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            OnScreenSizeChanged?.Invoke(height);
        }

        private void ViewModel_OnBusyIndicatorRequested(bool busy, string waitText, float progress = -1)
        {
            var dialog = Factory.Resolve<ICrossDialog>();
            if (busy)
                dialog?.ShowProgressIndicator(waitText, null, progress);
            else
                dialog?.HideProgressIndicator();
        }

        public virtual void Dispose()
        {
            Appearing -= View_Loaded;
            View_Closing(this, EventArgs.Empty);
            if (ViewModel != null)
            {
                ViewModel.OnBusyIndicatorRequested -= ViewModel_OnBusyIndicatorRequested;
                ViewModel.Dispose();
            }
        }
    }

    /// <summary>
    /// A page over a view model of type T.
    /// </summary>
    public abstract class ContentPageBase<T> : ContentPageBase where T : ViewModelBase
    {
        protected ContentPageBase()
        {
        }

        protected ContentPageBase(T viewModel) : base(viewModel)
        {
        }

        public new T ViewModel => (T)base.ViewModel;
    }
}
