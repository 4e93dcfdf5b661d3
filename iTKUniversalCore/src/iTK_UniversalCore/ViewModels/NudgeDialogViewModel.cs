/*
 * Drives a nudge dialog whose result goes to the option's NudgeSelection task: null means no
 * change, 0 means restart at zero, and any other number is the chosen amount. It replaces the base
 * command setup, wiring the option's nudge, variable and restart commands, plus OK and Cancel, to
 * handlers that complete that task and then close the dialog.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels.Extensions;
using System;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class NudgeDialogViewModel : DialogViewModel
    {
        private NudgeSelectionDialogViewOption NudgeOptions => DialogViewOption as NudgeSelectionDialogViewOption;

        /// <summary>
        /// options must be non-null: the base constructor calls the InstanceCommands override,
        /// which dereferences NudgeOptions immediately.
        /// </summary>
        public NudgeDialogViewModel(string caption, bool canCancel = true, NudgeSelectionDialogViewOption options = null)
            :base(caption, canCancel, options)
        {

        }

        /// <summary>
        /// Does not call the base version, so the button commands are not used and OKButtonVisible
        /// and CancelButtonVisible keep their default of false.
        /// </summary>
        protected override void InstanceCommands(AsyncCommand firstButtonCommand, AsyncCommand secondButtonCommand)
        {
            NudgeOptions.NudgeCommand = new AsyncCommand<string>(NudgeHandler, "NudgeCommand", this);

            CancelCommand = new AsyncCommand(CancelHandler, "CancelCommand", this);
            OKCommand = new AsyncCommand(OKHandler, "OKCommand", this);
            NudgeOptions.VariableCommand = new AsyncCommand(VariableHandler, "VariableCommand", this);
            NudgeOptions.RestartToZeroCommand = new AsyncCommand(RestartToZeroHandler, "RestartToZeroCommand", this);
        }

        private Task NudgeHandler(string value)
        {
            // A value that parses to 0 only resets VariableValue and keeps the dialog open; any
            // other value is stored and submitted through OKHandler.
            if (value.ParseIntWithOperator() == 0)
            {
                NudgeOptions.VariableValue = 0;
            }
            else
            {
                if (NudgeOptions.VariableValue == null)
                    NudgeOptions.VariableValue = 0;
                
                NudgeOptions.VariableValue = value.ParseIntWithOperator();
                OKHandler();
            }

            return Task.CompletedTask;
        }

        private async Task CancelHandler()
        {
            NudgeOptions.NudgeSelection.TrySetResult(null);
            await CloseViewHandler();
        }

        private async Task OKHandler()
        {
            await NudgeOptions.VariableCommand.ExecuteAsync();
            await CloseViewHandler();
        }

        private async Task VariableHandler()
        {
            // Zero is reported as null, the same result as cancelling, so only
            // RestartToZeroCommand produces 0.
            if (NudgeOptions.VariableValue == 0)
            {
                NudgeOptions.NudgeSelection.TrySetResult(null);
            }
            else
            {
                NudgeOptions.NudgeSelection.TrySetResult(NudgeOptions.VariableValue);
            }
            await CloseViewHandler();
        }

        private async Task RestartToZeroHandler()
        {
            NudgeOptions.NudgeSelection.TrySetResult(0);
            await CloseViewHandler();
        }
    }
}
