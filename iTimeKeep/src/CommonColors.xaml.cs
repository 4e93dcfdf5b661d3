/*
 * XAML resource dictionary compiled at build time; its constructor loads the entries defined in
 * its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CommonColors : ResourceDictionary
	{
		public CommonColors() => InitializeComponent();
	}
}
