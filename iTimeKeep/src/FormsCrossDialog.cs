/*
 * Shows and removes popup dialogs through the Rg.Plugins.Popup navigation stack. Each public show
 * method builds a dialog option and a view model, finds the page on top of navigation, and pushes
 * the view created from the view model as a popup. When there is no usable page, nothing is shown.
 * Selection, calendar and nudge dialogs return the task of a TaskCompletionSource kept in their
 * options, so callers await the user's choice. Progress dialogs are found again by their exact
 * view type, so a second show only updates the caption, and hiding removes just those popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Pages.Alerts.Views;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Splat;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class FormsCrossDialog : ICrossDialog
    {
        /// <summary>
        /// Only one progress popup is kept. If one is already on the popup stack, its view model
        /// gets the new message as its caption and no further dialog is pushed. Otherwise the
        /// progress argument becomes MaxSteps with Step starting at 0, and the default of -1 is
        /// passed on unchanged.
        /// </summary>
        public void ShowProgressIndicator(string message, Action cancelActivityIndicator, float progress = -1,
            bool canCancel = false)
        {
            if (GetProgressDialog() != null)
            {
                ((GetProgressDialog().BindingContext as DialogViewModel)!).Caption =
                    message;
                return;
            }

            ProgressDialogViewOption progressDialogViewOption = new ProgressDialogViewOption()
                {MaxSteps = progress, Step = 0};
            DialogViewModel viewModel =
                new DialogViewModel(message, canCancel: canCancel, dialogViewOption: progressDialogViewOption);
            var page = GetCurrentPage();
            Splat.LogHost.Default.Debug(
                $"Showing dialog {viewModel.GetType().Name} in page {page?.GetType().Name}");
            ShowDialog(viewModel, page);
        }

        /// <summary>
        /// Turns each button text into a selectable item with the given check orientation. It then
        /// marks the first item whose text equals optionSelected; none is marked when that is null
        /// or matches nothing. The OK text is passed as empty, so only the cancel button can
        /// appear. The returned task finishes when a result is set on OptionSelected.
        /// </summary>
        public Task<string?> DisplayActionSheet(string title, string cancel, string destroy, string? optionSelected,
            string[] buttons,
            EnumSelectionIndicatorsOrientation orientation = EnumSelectionIndicatorsOrientation.Left)
        {
            var optionsModel =
                buttons.Select(b => new SelectableFilterItem<string>(b) {CheckOrientation = orientation})
                    .ToList();
            var selectOption = optionsModel.FirstOrDefault(s => s.Item == optionSelected);
            if (selectOption != null) selectOption.Selected = true;
            SelectionDialogViewOption options = new SelectionDialogViewOption
            {
                Options = optionsModel,
                OptionSelected = new TaskCompletionSource<string?>(),
                DestroyOption = destroy,
                SelectionIndicatorOrientation = orientation,
            };
            var viewModel = InstanceSelectOptionsNonScrollableViewModel(title, string.Empty, cancel, options);
            ShowDialog(viewModel, GetCurrentPage());
            return options.OptionSelected.Task!;
        }

        /// <summary>
        /// Builds and shows the same dialog as DisplayActionSheet from the same arguments, and
        /// returns the task of its OptionSelected source.
        /// </summary>
        public Task<string?> ShowSelectOptionsNonScrollableDialog(string title,
            string cancel,
            string destroy,
            string? optionSelected,
            string[] buttons,
            EnumSelectionIndicatorsOrientation orientation = EnumSelectionIndicatorsOrientation.Left)
        {
            var optionsModel =
                buttons.Select(b => new SelectableFilterItem<string>(b) {CheckOrientation = orientation})
                    .ToList();
            var selectOption = optionsModel.FirstOrDefault(s => s.Item == optionSelected);
            if (selectOption != null) selectOption.Selected = true;
            SelectionDialogViewOption options = new SelectionDialogViewOption
            {
                Options = optionsModel,
                OptionSelected = new TaskCompletionSource<string?>(),
                DestroyOption = destroy,
                SelectionIndicatorOrientation = orientation,
            };
            var viewModel = InstanceSelectOptionsNonScrollableViewModel(title, string.Empty, cancel, options);
            ShowDialog(viewModel, GetCurrentPage());
            return options.OptionSelected.Task!;
        }

        /// <summary>
        /// The chosen date comes back through the DateSelected source, whose task is returned.
        /// dismissDialogWhenSelectDay goes to the option's constructor together with an empty
        /// string, and the dialog is drawn without a frame.
        /// </summary>
        public Task<DateTime?> ShowCalendar(string title, string ok, string cancel, DateTime startDate,
            bool dismissDialogWhenSelectDay, string message = "")
        {
            var tcs = new TaskCompletionSource<DateTime?>();
            DateSelectionDialogViewOption options = new DateSelectionDialogViewOption(dismissDialogWhenSelectDay, "")
            {
                StartDate = startDate,
                DateSelected = tcs,
                HasFrame = false, Title = title, Message = message
            };
            var viewModel = InstanceCalendarDialogViewModel(title, ok, cancel, options);
            ShowDialog(viewModel, GetCurrentPage());
            return options.DateSelected.Task;
        }

        /// <summary>
        /// Lists the fixed nudge values as selectable items in a framed dialog and returns the task
        /// of NudgeSelection, through which the chosen value comes back.
        /// </summary>
        public Task<int?> ShowNudgeDialog(string title, string ok, string cancel)
        {
            var tcs = new TaskCompletionSource<int?>();
            NudgeSelectionDialogViewOption options = new NudgeSelectionDialogViewOption()
            {
                Options = GetNudgeValues()
                    .Select(x => new SelectableFilterItem<NudgeValue>(x))
                    .ToList(),
                HasFrame = true,
                NudgeSelection = tcs,
                Title = title
            };

            var viewModel = InstanceNudgeDialogViewModel(title, ok, cancel, options);
            ShowDialog(viewModel, GetCurrentPage());
            return options.NudgeSelection.Task;
        }

        /// <summary>
        /// Seven entries in list order, each pairing a label with a signed minute offset; the reset
        /// entry carries 0.
        /// </summary>
        private NudgeValue[] GetNudgeValues()
        {
            return new[]
            {
                new NudgeValue("+1 Minute", 1),
                new NudgeValue("+5 Minutes", 5),
                new NudgeValue("+10 Minutes", 10),
                new NudgeValue("-1 Minute", -1),
                new NudgeValue("-5 Minutes", -5),
                new NudgeValue("-10 Minutes", -10),
                new NudgeValue("Reset to Zero", 0)
            };
        }

        /// <summary>
        /// Goes through DismissDialog, so every popup on the stack is popped, not just the action
        /// sheet.
        /// </summary>
        public void DismissActionSheet()
        {
            DismissDialog();
        }

        /// <summary>
        /// Converts the modal content into a dialog view model and shows it over the current page.
        /// The returned task completes once the popup push finishes, or at once when there is no
        /// page.
        /// </summary>
        public Task ShowDialog(ModalContent modalContent)
        {
            var viewModel = modalContent.ToDialogViewModel();
            return ShowDialog(viewModel, GetCurrentPage());
        }

        /// <summary>
        /// A null page means no view is created at all and a completed task is returned.
        /// </summary>
        private Task ShowDialog(DialogViewModel dialogViewModel, ContentPage? contentPage)
        {
            if (contentPage == null) return Task.CompletedTask;
            var dialog = dialogViewModel.CreateViewFromViewModel();
            return AddDialog(dialog, contentPage.Content, contentPage);
        }

        /// <summary>
        /// Matches the exact runtime type, so a subclass of DialogProgressView would not be found;
        /// the first match in stack order is returned.
        /// </summary>
        private DialogProgressView? GetProgressDialog()
        {
            return PopupNavigation.Instance.PopupStack.FirstOrDefault(v =>
                v.GetType() == typeof(DialogProgressView)) as DialogProgressView;
        }

        /// <summary>
        /// Pops every popup, progress dialogs included, and skips the call when the stack is empty.
        /// </summary>
        public Task DismissDialog()
        {
            return PopupNavigation.Instance.PopupStack.Count <= 0
                ? Task.CompletedTask
                : PopupNavigation.Instance.PopAllAsync();
        }

        /// <summary>
        /// Unlike DismissDialog, this leaves other popups in place and removes only progress views.
        /// </summary>
        public Task HideProgressIndicator()
        {
            return PopupNavigation.Instance.PopupStack.Count <= 0
                ? Task.CompletedTask
                : RemoveAllProgressIndicator();
        }

        /// <summary>
        /// The removals run on the main thread, and each progress page found is handed to
        /// RemovePageAsync inside the ForEach.
        /// </summary>
        private Task RemoveAllProgressIndicator()
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                AllProgressPages()
                    .ForEach(p =>
                        PopupNavigation.Instance.RemovePageAsync(p));
            });
        }

        /// <summary>
        /// ToList takes a snapshot, so removing pages during the ForEach does not change the
        /// sequence being walked.
        /// </summary>
        private List<PopupPage> AllProgressPages()
        {
            return PopupNavigation.Instance.PopupStack.Where(p => p.GetType() == typeof(DialogProgressView)).ToList();
        }

        /// <summary>
        /// Only the popup view is pushed. The page acts as a gate, so a null page shows nothing.
        /// </summary>
        private Task AddDialog(ContentViewBase dialogView, View? content, ContentPage? contentPage)
        {
            if (contentPage == null)
            {
                return Task.CompletedTask;
            }

            return PopupNavigation.Instance.PushAsync(dialogView);
        }

        /// <summary>
        /// Decides where dialogs may appear. A top page that is a ContentPageBase is returned as
        /// is. For a TabbedPage, its current tab is returned if that tab is a ContentPage. Every
        /// other case gives null, which suppresses the dialog.
        /// </summary>
        private ContentPage? GetCurrentPage()
        {
            var currentPage = NavHelper.GetTopPage();
            if (currentPage == null) return null;

            if (currentPage is ContentPageBase pageBase)
                return pageBase;

            if (currentPage is TabbedPage tabbedPage)
                return (tabbedPage.CurrentPage as ContentPage);

            return null;
        }

        /// <summary>
        /// Each button is visible only when its text is non-empty, so passing an empty ok hides OK.
        /// A missing title color falls back to Colors.ForeColor, and the title is used for both the
        /// constructor and Caption.
        /// </summary>
        private DialogViewModel InstanceDialogViewModel(string title, string ok, string cancel,
            DialogViewOption? options = null, bool canCancel = true,
            Color? titleColor = default(Color?))
        {
            var viewModel = new DialogViewModel(title, canCancel, options)
            {
                Caption = title,
                OKButtonText = ok,
                CancelButtonText = cancel,
                OKButtonVisible = !string.IsNullOrEmpty(ok),
                CancelButtonVisible = !string.IsNullOrEmpty(cancel),
                TitleColor = titleColor ?? Colors.ForeColor,
            };

            return viewModel;
        }

        /// <summary>
        /// Same button and color rules as InstanceDialogViewModel, but it builds the non-scrollable
        /// selection view model that carries the option list.
        /// </summary>
        private DialogViewModel InstanceSelectOptionsNonScrollableViewModel(string title, string ok, string cancel,
            SelectionDialogViewOption? options = null, bool canCancel = true,
            Color? titleColor = default(Color?))
        {
            var viewModel = new DialogSelectOptionsNonScrollableViewModel(title, canCancel, options)
            {
                Caption = title,
                OKButtonText = ok,
                CancelButtonText = cancel,
                OKButtonVisible = !string.IsNullOrEmpty(ok),
                CancelButtonVisible = !string.IsNullOrEmpty(cancel),
                TitleColor = titleColor ?? Colors.ForeColor,
            };

            return viewModel;
        }

        /// <summary>
        /// Builds the calendar view model with the same visibility and color rules.
        /// </summary>
        private DialogViewModel InstanceCalendarDialogViewModel(string title, string ok, string cancel,
            DateSelectionDialogViewOption options,
            bool canCancel = true,
            Color? titleColor = default(Color?))
        {
            var viewModel = new CalendarDialogViewModel(title, canCancel, options)
            {
                Caption = title,
                OKButtonText = ok,
                CancelButtonText = cancel,
                OKButtonVisible = !string.IsNullOrEmpty(ok),
                CancelButtonVisible = !string.IsNullOrEmpty(cancel),
                TitleColor = titleColor ?? Colors.ForeColor,
            };

            return viewModel;
        }

        /// <summary>
        /// The OK button stays hidden whatever ok holds, so cancel is the only button that can
        /// appear. ok still sets the button text.
        /// </summary>
        private DialogViewModel InstanceNudgeDialogViewModel(string title, string ok, string cancel,
            NudgeSelectionDialogViewOption? options = null, bool canCancel = true,
            Color? titleColor = default(Color?))
        {
            var viewModel = new NudgeDialogViewModel(title, canCancel, options)
            {
                Caption = title,
                OKButtonText = ok,
                CancelButtonText = cancel,
                OKButtonVisible = false,
                CancelButtonVisible = !string.IsNullOrEmpty(cancel),
                TitleColor = titleColor ?? Colors.ForeColor,
            };

            return viewModel;
        }
    }
}
