using System;
using System.Net;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SamlLoginPage : ContentPageBase<SamlLoginViewModel>
    {
        public SamlLoginPage(SamlLoginViewModel vm) : base(vm)
        {
            InitializeComponent();
            LoginWebView.Cookies = new CookieContainer();
        }

        // Each page the web view finishes loading hands its cookies to the view model, which waits
        // for the authentication token cookie.
        void LoginWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Success && Uri.TryCreate(e.Url, UriKind.Absolute, out var url))
                ViewModel.RedirectAfterLoginCommand.Execute(LoginWebView.Cookies.GetCookies(url));
        }
    }
}
