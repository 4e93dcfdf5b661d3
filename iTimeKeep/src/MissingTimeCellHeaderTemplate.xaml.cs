/*
 * Content view whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissingTimeCellHeaderTemplate : ContentView
	{
		public MissingTimeCellHeaderTemplate ()
		{
			// Loads the XAML-defined children into this view.
			InitializeComponent ();
		}
    }
}
