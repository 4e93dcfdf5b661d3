/*
 * Builds the view for each time entry row: a self-closing side context menu wrapping a
 * TimeEntryCell. The cell's width follows the list, its commands come from the page's view model,
 * and a tap sends the row's data to the edit command.
 */
using Xamarin.Forms;
using iTimeKeep.Client.Services;

using iTK_UniversalCore.ViewModels;
using Xamarin.Forms.Xaml;

using ContextMenu;
using ContextMenu.Views;

namespace iTimeKeep
{
	public partial class MyTimePage : ContentPageBase<MyTimeViewModel>
	{
		private object LoadTimeEntryTemplate ()
		{
			var menuView = new SideContextMenuView ();
			menuView.SetValue ( BaseContextMenuView.IsAutoCloseEnabledProperty, true );
			menuView.SetValue ( BaseContextMenuView.ContextTemplateProperty, new DataTemplate ( LoadTimeEntryContextTemplate ) );

			var cell = new TimeEntryCell ();
			cell.SetBinding ( WidthRequestProperty, new Binding ( "Width", converter: FindConverter ( "MenuFitWidthConverter" ), converterParameter: "0", source: listTimeEntries ) );
			// The path goes through the page, so these commands resolve on the page's view model
			// rather than on the cell's own binding context.
			cell.SetBinding ( TimeEntryCell.SelectCommandProperty, new Binding ( "BindingContext.SelectCommand", source: this ) );
			cell.SetBinding ( BaseTimeEntryCell.StartTimerCommandProperty, new Binding ( "BindingContext.StartTimerCommand", source: this ) );
			cell.SetBinding ( BaseTimeEntryCell.StopTimerCommandProperty, new Binding ( "BindingContext.StopTimerCommand", source: this ) );

			var tapGesture = new TapGestureRecognizer ();
			tapGesture.SetBinding ( TapGestureRecognizer.CommandProperty, new Binding ( "BindingContext.EditTimecardCommand", source: this ) );
			// "." passes the cell's own binding context, the tapped row's data, as the command
			// parameter.
			tapGesture.SetBinding ( TapGestureRecognizer.CommandParameterProperty, new Binding ( "." ) );
			cell.GestureRecognizers.Add ( tapGesture );

			menuView.SetValue ( BaseContextMenuView.ViewProperty, cell );
			return menuView;
		}

		private IValueConverter FindConverter ( string key )
		{
			// Page resources win. Otherwise the application dictionary is used, whose indexer
			// throws if the key is absent.
			if ( Resources != null && Resources.TryGetValue ( key, out var value ) )
				return (IValueConverter)value;
			return (IValueConverter)Application.Current.Resources[key];
		}
	}
}
