// Stand-in for the Rg.Plugins.Popup package (not served by NuGet here), written from the app's calls.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A page shown above the current one; PopupNavigation shows and hides it.
    /// </summary>
    public class PopupPage : ContentPage
    {
    }
}
