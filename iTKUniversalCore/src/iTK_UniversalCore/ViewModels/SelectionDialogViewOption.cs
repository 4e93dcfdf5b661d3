/*
 * Describes string choices for a selection dialog; the caller supplies OptionSelected and awaits
 * its task, which DialogViewModel completes with the chosen item's string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class SelectionDialogViewOption : DialogViewOption
    {
        public override string Name => "SelectionDialogViewOption";

        public List<SelectableFilterItem<string>> Options { get; set; }
        public TaskCompletionSource<string> OptionSelected { get; set; }
        public string DestroyOption { get; set; }
        /// <summary>
        /// Replaced by DialogViewModel when this option is passed to it.
        /// </summary>
        public AsyncCommand<SelectableFilterItem<string>> SelectCommand { get; set; }
        public AsyncCommand CancelCommand { get; set; }
        public EnumSelectionIndicatorsOrientation SelectionIndicatorOrientation { get; set; }
    }
}
