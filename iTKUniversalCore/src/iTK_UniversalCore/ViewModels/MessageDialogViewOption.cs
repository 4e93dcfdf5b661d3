/*
 * Dialog option that carries a single message string for a plain message dialog.
 */
namespace iTK_UniversalCore.ViewModels
{
    public class MessageDialogViewOption : DialogViewOption
    {
        public override string Name => "MessageDialogViewOption";

        public string Message { get; set; }
    }
}
