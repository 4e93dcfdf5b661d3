/*
 * Declares delegate signatures shared across the app for touch events, swipe up and down notices,
 * a swiping offset, page pushes that carry a view model, show callbacks and web view navigation
 * with cookies.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

    public delegate void OnSwipeBottomEventHandler();

    public delegate void OnSwipeUpEventHandler();

    public delegate void OnSwipingEventHandler(double y);

    public delegate void OnPagePushedEventHandler(iTK_UniversalCore.ViewModels.ViewModelBase vm);

    public delegate void OnShowDelegate();

    public delegate void WebViewNavigatedHandler(object sender, CookieNavigatedEventArgs args);
}
