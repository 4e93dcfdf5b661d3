/*
 * Builds the list template for rows with a running timer, wiring each cell's start, stop and
 * tap-to-edit actions to commands on the page's view model.
 */
using Xamarin.Forms;
using ContextMenu.Views;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep
{
	public partial class MyTimePage : ContentPageBase<MyTimeViewModel>
	{
		private DataTemplate CreateTimerRunningCellTemplate()
		{
			// The factory runs for every cell the list creates, so each cell gets its own bindings
			// and tap recognizer.
			return new DataTemplate(() =>
			{
				var cell = new TimerRunningCell();
				// Commands bind through myTimePage's BindingContext, because the cell's own
				// context is the entry, which has no timer commands.
				cell.SetBinding(BaseTimeEntryCell.StartTimerCommandProperty, new Binding("BindingContext.StartTimerCommand", source: myTimePage));
				cell.SetBinding(BaseTimeEntryCell.StopTimerCommandProperty, new Binding("BindingContext.StopTimerCommand", source: myTimePage));

				var editTap = new TapGestureRecognizer();
				editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditTimecardCommand", source: myTimePage));
				// "." passes the cell's own binding context, the tapped entry, as the edit
				// command's parameter.
				editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				cell.GestureRecognizers.Add(editTap);

				return cell;
			});
		}
	}
}
