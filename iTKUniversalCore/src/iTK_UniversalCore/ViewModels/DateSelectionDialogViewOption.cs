/*
 * Carries the settings for a date selection dialog: a start date, a completion source for the
 * nullable chosen date, the selection command and an optional message.
 */
using System;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class DateSelectionDialogViewOption : DialogViewOption
    {
        public override string Name => "DateSelectionDialogViewOption";
        public DateSelectionDialogViewOption(bool dismissDialogWhenSelectDay, string message="")
        {
            DismissDialogWhenSelectDay = dismissDialogWhenSelectDay;
            Message = message;
        }
        
        public DateTime StartDate { get; set; }
        public TaskCompletionSource<DateTime?> DateSelected { get; set; }
        public AsyncCommand<DateTime> SelectCommand { get; set; }
        /// <summary>
        /// Fixed at construction; it is get-only, so it cannot change once the dialog is
        /// configured.
        /// </summary>
        public bool DismissDialogWhenSelectDay { get; }
        public string Message { get; set; }
    }
}
