/*
 * Code-behind for a Xamarin.Forms page that edits the time entry held by its EditTimeViewModel. On
 * appearing it subscribes one handler to property changes on both the view model and the current
 * entry. On disappearing it closes the start/end time picker, removes those subscriptions and
 * turns the busy indicator off, so the two calls must stay paired. A refresh routine reads entries
 * queued under "TimeEntriesToRefresh" in wearable secure storage and, when the current entry is
 * queued, ends its timer or reloads it before dequeuing it.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTK_UniversalCore;

using iTK_UniversalCore.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditTimePage : ContentPageBase<EditTimeViewModel>
	{
        /// <summary>
        /// Set only by the constructor that takes a view model; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private readonly IWearableSecureStorage wearableSecureStorage;

        /// <summary>
        /// Read through on each access, so it always follows the entry the view model currently
        /// holds.
        /// </summary>
        TimeEntryModel TimeEntry => ViewModel.CurrentTimeEntry;

        public EditTimePage()
		{
			InitializeComponent();
		}

		public EditTimePage(EditTimeViewModel vm): base(vm)
		{
            InitializeComponent();
            wearableSecureStorage = Client.Factory.Resolve<IWearableSecureStorage>();
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.CurrentTimeEntry.PropertyChanged += ViewModel_PropertyChanged;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			StartAndEndTimeControl.ClosePicker();

            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.CurrentTimeEntry.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.RequestBusyIndicator(false);
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.IsEditable):
                case nameof(ViewModel.SaveActionText):
                    var topViewModel = iTK_UniversalCore.ViewManagerExtensions.TopViewModel(ViewModel.ViewManager);
                    break;
            }
        }


        void ShowErrorHandler(object sender, System.EventArgs e)
        {
            ViewModel.ViewManager.OpenModalView(ModalFactory.Ok("Error", TimeEntry.SaveErrorInformationErrorDescription));
        }

        private async Task RefreshDataInCaseOfWidgetOrSiriChanged()
        {
            var timeEntriesModified = wearableSecureStorage.GetTimeEntries<ModifiedTimeEntryModel>("TimeEntriesToRefresh");

            // Validation runs first, so null lists, null items and empty ids never reach the id
            // lookup.
            if (!IsInvalidRefreshDataInCaseOfChange(timeEntriesModified) && timeEntriesModified.Any(x => x.TimeEntryId.Equals(ViewModel.CurrentTimeEntry.TimeEntryId)))
            {
                // A STOPPED status runs EndTimerCommand; any other status reloads the entry
                // instead.
                if (timeEntriesModified.FirstOrDefault(x => x.TimeEntryId.Equals(ViewModel.CurrentTimeEntry.TimeEntryId)).TimeEntryStatus is TimerStatus.STOPPED)
                {
                    await ViewModel.EndTimerCommand.ExecuteAsync(null);
                }
                else
                {
                    await ViewModel.RefreshTimeEntryDuringLoad();
                }
                // Dequeuing the id keeps the same queued change from being applied again on a
                // later refresh.
                wearableSecureStorage.RemoveTimeEntryToRefreshInApp(ViewModel.CurrentTimeEntry.TimeEntryId);

            }

        }

        private bool IsInvalidRefreshDataInCaseOfChange(List<ModifiedTimeEntryModel> timeEntriesModified)
        {
            // True for a null or empty list, any null item, or any item whose id is null or empty.
            bool condition = timeEntriesModified.IsNullOrEmpty() || timeEntriesModified.Any(x => x == null) || timeEntriesModified.Any(x => string.IsNullOrEmpty(x.TimeEntryId));

            if (condition)
            {
                // One bad item replaces the whole stored queue with a serialized empty list,
                // dropping every queued entry.
                timeEntriesModified = new List<Client.ModifiedTimeEntryModel>();
                wearableSecureStorage.StoreInformation("TimeEntriesToRefresh", JsonConvert.SerializeObject(timeEntriesModified));
            }

            return condition;
        }

        void TapGestureRecognizerLabelOcg(object sender, System.EventArgs args)
        {
            // While SmartTeamsAvailable is true the tap is ignored, so the narrative issues stay
            // shown.
            if (ViewModel.SmartTeamsAvailable)
                return;

            ViewModel.OcgNarrativeIssues = null;
            editorWorkDescription.Focus();
        }

        void TapGestureRecognizerTimePickerClose(object sender, System.EventArgs args)
        {
            StartAndEndTimeControl.ClosePicker();
        }
    }
}
