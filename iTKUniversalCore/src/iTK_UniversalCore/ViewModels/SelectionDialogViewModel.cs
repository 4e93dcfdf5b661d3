/*
 * Dialog view model for picking one string from a list; the base constructor wires the option's
 * SelectCommand so that choosing an item closes the dialog and completes OptionSelected.
 */
namespace iTK_UniversalCore.ViewModels
{
    public class SelectionDialogViewModel : DialogViewModel
    {
        public SelectionDialogViewModel(string caption,
                                        bool canCancel = true,
                                         SelectionDialogViewOption dialogViewOption = null,
                                         AsyncCommand firstButtonCommand = null) :
            base(caption, canCancel, dialogViewOption)
        {
        }
    }
}
