/*
 * Code-behind for a XAML-defined content view, with its markup compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep.Pages.TimeEntries.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryColorControl : ContentView
    {
        public CategoryColorControl ()
		{
			// Builds the children declared in the XAML; without this call the view stays empty.
			InitializeComponent ();
		}
    }
}
