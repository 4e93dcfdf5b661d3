/*
 * Declares cross-platform dialogs: a progress indicator, action sheets, a calendar picker, a nudge
 * dialog and modal content, most of them awaited through a Task.
 */
using System;
using System.Threading.Tasks;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep.Client.ViewModels
{
    public interface ICrossDialog
    {
        /// <summary>
        /// progress defaults to -1 and canCancel to false, and cancelActivityIndicator is the
        /// callback handed in for cancelling.
        /// </summary>
        void ShowProgressIndicator(string message, Action cancelActivityIndicator, float progress = -1f, bool canCancel = false);

        Task HideProgressIndicator();

        /// <summary>
        /// orientation defaults to Right here and in ShowSelectOptionsNonScrollableDialog.
        /// </summary>
        Task<string> DisplayActionSheet(string title, string cancel, string destroy, string optionSelected, string[] buttons, EnumSelectionIndicatorsOrientation orientation = EnumSelectionIndicatorsOrientation.Right);

        Task<string> ShowSelectOptionsNonScrollableDialog(string title, string cancel, string destroy, string optionSelected, string[] buttons, EnumSelectionIndicatorsOrientation orientation = EnumSelectionIndicatorsOrientation.Right);

        /// <summary>
        /// Yields a nullable DateTime, so the result may carry no date.
        /// </summary>
        Task<DateTime?> ShowCalendar(string title, string ok, string cancel, DateTime startDate, bool dismissDialogWhenSelectDay, string message = "");

        /// <summary>
        /// Yields a nullable int, so the result may carry no value.
        /// </summary>
        Task<int?> ShowNudgeDialog(string title, string ok, string cancel);

        void DismissActionSheet();

        Task ShowDialog(ModalContent modalContent);

        Task DismissDialog();
    }
}
