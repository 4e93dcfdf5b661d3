/*
 * Backs a generic modal dialog whose content is described by a DialogViewOption. The constructor
 * stores the option first and then builds the commands, because subclasses' InstanceCommands
 * overrides may read DialogViewOption. Every command that closes the dialog goes through
 * CloseViewHandler, which closes the view and then dismisses it through ICrossDialog. A selection
 * option gets its SelectCommand replaced, so picking an item closes the dialog and completes the
 * option's OptionSelected task with the item's string.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using Splat;
using iTimeKeep.Client.ViewModels.Extensions;

namespace iTK_UniversalCore.ViewModels
{
    public class DialogViewModel : ViewModelBase
    {
        private readonly ICrossDialog _crossDialog;

        public DialogViewModel(string caption,
                               bool canCancel = true,
                               DialogViewOption dialogViewOption = null,
                               AsyncCommand firstButtonCommand = null,
                               AsyncCommand secondButtonCommand = null,
                               INavigationService navigationService = null,
                               ITelemetry telemetry = null,
                               IViewManager viewManager = null,
                               ICrossDialog crossDialog = null)
            : base("DialogViewModel" + caption, navigationService, telemetry, viewManager)
        {
            _crossDialog = crossDialog ?? iTimeKeep.Client.Factory.Resolve<ICrossDialog>();
            _canCancel = canCancel;
            _caption = caption;
            // Must be assigned before InstanceCommands runs, because overrides such as the nudge
            // dialog's read DialogViewOption while this base constructor is still executing.
            _dialogViewOption=InstanceDialogViewOption(dialogViewOption);
            InstanceCommands(firstButtonCommand, secondButtonCommand);
            InitColors();
        }

        protected virtual DialogViewOption InstanceDialogViewOption(DialogViewOption dialogViewOption)
        {
            if (dialogViewOption == null)
            {
                // With no option supplied, an empty message option is used, so DialogViewOption is
                // never null.
                return new MessageDialogViewOption();
            }

            if (dialogViewOption is SelectionDialogViewOption selection)
            {
                // The dialog closes before the awaiting caller resumes; TrySetResult means a
                // second selection is ignored instead of throwing.
                selection.SelectCommand = new AsyncCommand<SelectableFilterItem<string>>(async s =>
                {
                    await CloseViewHandler();
                    selection.OptionSelected.TrySetResult(s.Item);
                }, "SelectCommand", this);
                return selection;
            }

            return dialogViewOption;
        }

        protected virtual void InstanceCommands(AsyncCommand firstButtonCommand, AsyncCommand secondButtonCommand)
        {
            if (firstButtonCommand != null)
            {
                // OK closes the dialog first and then fires the caller's command without awaiting
                // it. OKButtonVisible turns on only when a command is supplied; otherwise OK just
                // closes.
                OKCommand = new AsyncCommand(async () =>
                {
                    await CloseViewHandler();
                    firstButtonCommand.Execute(null);
                }, "OKCommand", this);
                OKButtonVisible = true;
            }
            else
            {
                OKCommand = new AsyncCommand(CloseViewHandler, "OKCommand", this);
            }

            if (secondButtonCommand != null)
            {
                CancelCommand = new AsyncCommand(async () =>
                {
                    // When cancelling is not allowed, the dialog stays open but the second command
                    // still runs.
                    if (_canCancel)
                    {
                        await CloseViewHandler();
                    }

                    secondButtonCommand.Execute(null);
                }, "CancelCommand", this);
                CancelButtonVisible = true;
            }
            else
            {
                CancelCommand = new AsyncCommand(CloseViewHandler, "CancelCommand", this);
            }

            // Close always just closes, whichever buttons were supplied.
            CloseCommand = new AsyncCommand(CloseViewHandler, "CloseCommand", this);
        }

        private void InitColors()
        {
            TitleColor = MessageType.Message.ToTitleColor();
            MessageColor = MessageType.Message.ToMessageColor();
        }

        private bool _canCancel;
        private string _caption;
        private DialogViewOption _dialogViewOption;
        private string _okButtonText;
        private bool _okButtonVisible;
        private string _cancelButtonText;
        private bool _cancelButtonVisible;
        private Color _messageColor;
        private Color _titleColor;

        public string Caption
        {
            get => _caption;
            set => this.SetValue(ref _caption, value);
        }

        public DialogViewOption DialogViewOption
        {
            get => _dialogViewOption;
            set => this.SetValue(ref _dialogViewOption, value);
        }

        public string OKButtonText
        {
            get => _okButtonText;
            set => this.SetValue(ref _okButtonText, value);
        }

        public bool OKButtonVisible
        {
            get => _okButtonVisible;
            set => this.SetValue(ref _okButtonVisible, value);
        }

        public string CancelButtonText
        {
            get => _cancelButtonText;
            set => this.SetValue(ref _cancelButtonText, value);
        }

        public bool CancelButtonVisible
        {
            get => _cancelButtonVisible;
            set => this.SetValue(ref _cancelButtonVisible, value);
        }

        public Color MessageColor
        {
            get => _messageColor;
            set => this.SetValue(ref _messageColor, value);
        }

        public Color TitleColor
        {
            get => _titleColor;
            set => this.SetValue(ref _titleColor, value);
        }

        public AsyncCommand OKCommand { get; set; }
        public AsyncCommand CancelCommand { get; set; }
        public AsyncCommand CloseCommand { get; set; }

        /// <summary>
        /// The base close runs first, then the platform dialog is dismissed.
        /// </summary>
        protected override async Task CloseViewHandler()
        {
            await base.CloseViewHandler();
            await _crossDialog.DismissDialog();
        }
    }
}
