/*
 * Code-behind for a compiled-XAML page typed to SelectValueViewModel and marked TabletModal; its
 * constructor only loads the XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iTK_UniversalCore.ViewModels;
namespace iTimeKeep
{
	[TabletModal]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectValuePage : ContentPageBase<SelectValueViewModel>
	{
		public SelectValuePage ()
		{
			InitializeComponent ();
		}
	}
}
