/*
 * Dialog option for a progress display, showing the current Step out of MaxSteps.
 */
namespace iTK_UniversalCore.ViewModels
{
    public class ProgressDialogViewOption : DialogViewOption
    {
        public override string Name => "ProgressDialogViewOption";

        public float MaxSteps { get; set; }
        public float Step { get; set; }
    }
}
