/*
 * Connects the page's view model to the SDK connection and registers handlers that send the user
 * to the login route or show error alerts. OnAppearing puts back a view model kept by
 * OnDisappearing and starts loading when a connection exists. Pull-to-refresh reloads through the
 * same OnBegin call. The item template wraps each time entry cell in a side context menu, and its
 * commands bind back to the page's view model.
 */
using iTimeKeep.Client.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections.Generic;

namespace iTimeKeep
{
    public partial class TimeEntriesPage : ContentPageBase<TimeEntriesViewModel>
    {
        /// <summary>
        /// Keeps the view model between OnDisappearing and the next OnAppearing, so the same
        /// instance comes back.
        /// </summary>
        private TimeEntriesViewModel _viewModel;

        public TimeEntriesPage()
        {
            // Runs first, so elements declared in markup exist before the handlers below are set
            // up.
            InitializeComponent();

            try
            {
                // OnAppearing checks this connection before calling OnBegin; if this call throws,
                // no connection is assigned here.
                BindingContext.ApiConnection = iTimeKeepSDK.iTimeKeepSDK.GetConnection();

                // The "//" prefix makes this an absolute Shell route, so the navigation stack is
                // replaced rather than pushed onto.
                iTimeKeepSDK.iTimeKeepSDK.AddOnNotAuthorizedHandlerAction(OnNotAuthorized(async () => await Shell.Current.GoToAsync("//Login")));

                iTimeKeepSDK.iTimeKeepSDK.AddOnUnknownErrorActionHandler(async msg =>
                {
                    // Android shows the exception type and text, while other platforms get a
                    // generic message.
                    if (Device.RuntimePlatform == Device.Android)
                        await DisplayAlert(msg.ExceptionType, msg.Exception, "OK");
                    else
                        await DisplayAlert("Oops!", "Something went wrong!", "OK");
                });

                BindingContext.DisplayMessage += (o, e) =>
                {
                    // Messages from the view model are shown only on Android and are dropped on
                    // other platforms.
                    if (Device.RuntimePlatform != Device.Android)
                    {
                        return;
                    }

                    DisplayAlert("Info", e.Payload, "OK");
                };

                StatusMessages.Instance.OnUnknownError += (ex) =>
                {
                    OnNotAuthorized(BindingContext.GoToLoginPageCommand);
                };
            }
            catch (Exception ex)
            {
                // Any failure while wiring up goes to the view model instead of breaking page
                // construction; handlers registered before the failure stay registered.
                BindingContext.CatchException(ex);
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                if (BindingContext == null && _viewModel != null)
                    BindingContext = _viewModel;

                // OnBegin loads the entries once the constructor has assigned a connection.
                if (BindingContext.ApiConnection != null)
                {
                    BindingContext.OnBegin();
                }
            }
            catch (Exception ex)
            {
                // The error is tracked with view-model and method tags and then rethrown, so
                // base.OnAppearing is not reached.
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>() { {"ViewModel", "TimesheetPage"},{"Method", "OnAppearing"} });
                throw;
            }
            
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // The view model is saved before the context is cleared, so OnAppearing can restore
            // the same instance.
            _viewModel = BindingContext;
            BindingContext = null;

            base.OnDisappearing();
        }

        /* ListView Methods */
        private void OnRefreshing(object sender, EventArgs e)
        {
            BindingContext.OnBegin(new { }, true);
        }

        /* Additional Methods */

        private DataTemplate CreateTimeEntryTemplate()
        {
            // The factory runs once per item, so each row gets its own menu and cell.
            return new DataTemplate(() =>
            {
                var menu = new ContextMenu.Views.SideContextMenuView();
                menu.SetValue(ContextMenu.BaseContextMenuView.IsAutoCloseEnabledProperty, true);
                menu.SetValue(ContextMenu.BaseContextMenuView.ContextTemplateProperty, new DataTemplate(CreateTimeEntryContextView));

                var cell = new TimeEntryCell();
                // The cell width follows the list's Width through the converter with parameter
                // "0"; if no converter is found, the binding passes Width through unchanged.
                cell.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width", converter: FindConverter("MenuFitWidthConverter"), converterParameter: "0", source: listTimeEntries));
                // Each binding uses the page as its source, because the cell's own context is the
                // time entry item.
                cell.SetBinding(TimeEntryCell.SelectCommandProperty, new Binding("BindingContext.SelectCommand", source: this));
                cell.SetBinding(BaseTimeEntryCell.StartTimerCommandProperty, new Binding("BindingContext.StartTimerCommand", source: this));
                cell.SetBinding(BaseTimeEntryCell.StopTimerCommandProperty, new Binding("BindingContext.StopTimerCommand", source: this));

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditTimecardCommand", source: this));
                // "." passes the time entry itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                cell.GestureRecognizers.Add(tap);

                menu.SetValue(ContextMenu.BaseContextMenuView.ViewProperty, cell);
                return menu;
            });
        }

        private IValueConverter FindConverter(string key)
        {
            // Page resources are checked first; a key found here that is not a converter returns
            // null without checking the application resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;

            return null;
        }
    }
}
