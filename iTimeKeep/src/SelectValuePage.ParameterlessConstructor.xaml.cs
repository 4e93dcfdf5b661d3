/*
 * Supplies a parameterless constructor for this partial page class, which builds its XAML-declared
 * layout, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
	[TabletModal]
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SelectValuePage : ContentPageBase<iTK_UniversalCore.ViewModels.SelectValueViewModel>
	{
	#region Constructors
		public SelectValuePage ()
		{
			// Creates the controls declared in the page's XAML; without it the page would be
			// empty.
			InitializeComponent ();
		}
	#endregion
	}
}
