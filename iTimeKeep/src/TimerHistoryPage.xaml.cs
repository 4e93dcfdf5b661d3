/*
 * A compiled-XAML page typed to TimerHistoryViewModel, built either without a view model or with
 * one passed to ContentPageBase.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimerHistoryPage : ContentPageBase<TimerHistoryViewModel>
	{
		public TimerHistoryPage()
		{
			InitializeComponent();
		}

		public TimerHistoryPage(TimerHistoryViewModel vm) : base(vm)
		{
			InitializeComponent();
		}
	}
}
