/*
 * Two dialog view models that report the user's choice by resolving a result on their dialog
 * option object rather than returning it. The calendar dialog works in one of two modes: when
 * tapping a day dismisses the dialog, the tap closes it and returns that date; otherwise a tap
 * only records Date, which is seeded from StartDate, and OK returns the recorded value. In both
 * modes cancel returns null. The non-scrollable selection dialog replaces the caller's caption and
 * answers cancel with the string "Cancel".
 */
using iTimeKeep.Client.ViewModels;
using System;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class CalendarDialogViewModel : DialogViewModel
    {
        public CalendarDialogViewModel(string caption, bool canCancel = true, DateSelectionDialogViewOption dialogViewOption = null)
            : base(caption, canCancel, dialogViewOption: dialogViewOption)
        { }

        public DateTime? Date { get; set; }

        /// <summary>
        /// The option must be a DateSelectionDialogViewOption; with any other type the as-cast
        /// gives null and the property access throws.
        /// </summary>
        protected override DialogViewOption InstanceDialogViewOption(DialogViewOption dialogViewOption)
        {
            var selectionDialogViewOption = dialogViewOption as DateSelectionDialogViewOption;

            if (selectionDialogViewOption.DismissDialogWhenSelectDay)
            {
                selectionDialogViewOption.SelectCommand = new AsyncCommand<DateTime>(async (d) =>
                {
                    // Dismissing the dialog.
                    await CloseViewHandler();

                    // Mark optionSelected.
                    selectionDialogViewOption.DateSelected.TrySetResult(d);
                });
            }
            else
            {
                Date = selectionDialogViewOption.StartDate;

                selectionDialogViewOption.SelectCommand = new AsyncCommand<DateTime>((d) =>
                {
                    Date = d;
                    return Task.CompletedTask;
                });
            }

            return selectionDialogViewOption;
        }

        /// <summary>
        /// Because results are set with TrySetResult, whichever of cancel, OK or a day tap fires
        /// first decides the result and later calls are ignored. Cancel sets its result before
        /// closing, while OK and a tap close first.
        /// </summary>
        protected override void InstanceCommands(AsyncCommand firstButtonCommand, AsyncCommand secondButtonCommand)
        {
            var selectionDialogViewOption = DialogViewOption as DateSelectionDialogViewOption;

            // Instancing the cancel command.
            CancelCommand = new AsyncCommand(async () =>
            {
                // Mark optionSelected
                selectionDialogViewOption.DateSelected.TrySetResult(null);

                // Dismissing the dialog.
                await CloseViewHandler();
            });

            // An OK command is only created in keep-open mode; in dismiss-on-tap mode this method
            // sets none.
            if (selectionDialogViewOption.DismissDialogWhenSelectDay == false)
            {
                // Instancing the OK command.
                OKCommand = new AsyncCommand(async () =>
                {
                    // Dismissing the dialog first (as a tapped day does), so dismissing cannot
                    // close the dialogs the caller opens once it has the date.
                    await CloseViewHandler();

                    // Mark optionSelected
                    selectionDialogViewOption.DateSelected.TrySetResult(Date);
                });
            }
        }
    }

    public class DialogSelectOptionsNonScrollableViewModel : DialogViewModel
    {
        public DialogSelectOptionsNonScrollableViewModel(string caption, bool canCancel = true, SelectionDialogViewOption dialogViewOption = null)
            : base(caption, canCancel, dialogViewOption: dialogViewOption)
        {
            // The caption passed in is overwritten with fixed text after the base constructor has
            // run.
            Caption = "Select an option";
            InitSelectionDialogViewOptionCancelCommand(dialogViewOption);
        }

        /// <summary>
        /// The option is captured by the lambda and must be non-null; the command closes the
        /// dialog, then resolves with the literal "Cancel".
        /// </summary>
        private void InitSelectionDialogViewOptionCancelCommand(SelectionDialogViewOption selectionDialogViewOption)
        {
            CancelCommand = new AsyncCommand(async () =>
            {
                // Async method: Dimissing the dialog. -> CloseViewHandler()
                await CloseViewHandler();

                // Mark optionSelected
                selectionDialogViewOption.OptionSelected.TrySetResult("Cancel");
            });
        }
    }
}
