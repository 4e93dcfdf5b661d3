/*
 * Holds the nudge dialog's state: the preset options, the variable value being edited, the
 * commands the nudge view model installs, and the completion source that receives the result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class NudgeSelectionDialogViewOption : DialogViewOption
    {
        private int? _variableValue;

        public override string Name { get; }
        public int? VariableValue
        {
            get => _variableValue;
            // Raises a change notification on every set, even when the value is unchanged.
            set
            {
                _variableValue = value;
                OnPropertyChanged(nameof(VariableValue));
            }
        }
        public AsyncCommand VariableCommand { get; set; }
        public AsyncCommand<string> NudgeCommand { get; set; }
        public AsyncCommand RestartToZeroCommand { get; set; }
        public List<SelectableFilterItem<NudgeValue>> Options { get; set; }
        public TaskCompletionSource<int?> NudgeSelection { get; set; }
    }
}
