using iTK_UniversalCore.ViewModels;

namespace iTimeKeep
{
    /// <summary>
    /// The dialog for a short list of options, shown whole.
    /// </summary>
    public class DialogSelectOptionsNonScrollableView : DialogView
    {
        public DialogSelectOptionsNonScrollableView(DialogViewModel vm) : base(vm)
        {
        }
    }
}
