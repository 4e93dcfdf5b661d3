/*
 * View model for a keypad screen that edits one value held in a SelectBaseSettings, exposing that
 * object's keyboard, label, format and button step to the view. Keypresses go to the keyboard, and
 * Done finalises the value, hands it to the settings' callback and closes the view.
 */
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore.ViewModels
{
	// This class is the general ViewModel for any view that wants to select HH:MM, Decimal, etc.

	public class SelectValueViewModel : ViewModelBase
	{
		public SelectValueViewModel(SelectBaseSettings settings) : base("SelectWorkHours")
		{
			DoneCommand = new AsyncCommand(DoneHandler, "WorkHoursDoneCommand");
			ButtonPressedCommand = new AsyncCommand<KeyboardManager.Buttons>(ButtonPressedHandler, "ButtonPressedHandler");
			ButtonPressedCommand.TrackExecution = false;

			Settings = settings;

			// Goes through the ButtonStep setter, so the keyboard's ButtonStep is reset to its
			// ButtonStepInitialization each time this view model is built.
			ButtonStep = settings.Keyboard.ButtonStepInitialization;
		}

		public AsyncCommand DoneCommand { get; private set; }
		public AsyncCommand<KeyboardManager.Buttons> ButtonPressedCommand { get; private set; }

		public KeyboardManager Keyboard
		{
			get
			{
				return Settings.Keyboard;
			}
		}

		public string KeyboardLabel
		{
			get
			{
				return Settings.KeyboardLabel;
			}
		}

		public string TimeFormat
		{
			get
			{
				return Settings.TimeFormat;
			}
		}

		public int ButtonStep
		{
			get
			{
				return Settings.Keyboard.ButtonStep;
			}
			set
			{
				Settings.Keyboard.ButtonStep = value;
			}
		}

        public SelectBaseSettings Settings { get; private set; }

		private Task ButtonPressedHandler(KeyboardManager.Buttons buttonId)
		{
			Settings.Keyboard.ProcessKeypress(buttonId);
            // ButtonStep lives on the keyboard rather than here, so it is re-announced after every
            // press.
            OnPropertyChanged(nameof(ButtonStep));
            return Task.CompletedTask;
		}

		// Notify UI everything
        protected override Task OnViewLoaded()
        {
			Keyboard.AllButtons().ToIEnumerable().Foreach(b => b.RaiseAllProperties());

			return base.OnViewLoaded();
		}

		private async Task DoneHandler()
		{
			// Done is pressed on the keyboard before Value is read, so the callback receives the
			// value after that final keypress is processed.
			Settings.Keyboard.ProcessKeypress(KeyboardManager.Buttons.Done);
			Settings.CallWhenSelected(Settings.Keyboard.Value);

			await ViewManager.PopView(this);
		}
	}
}
