/*
 * Lists temporary matters with a name filter and lets the user create, edit, delete or transfer
 * them. The list is fetched from the server on first load and re-read from the service after a
 * delete and after a save in TemporaryMatterDetailViewModel, which receives LoadTempMatters as its
 * save callback. Transfers start either from a row command or from the detail view and end in
 * TransferMatterProcess, which switches time cards to the target matter, deletes the temporary
 * one, promotes the target to top suggestion and closes this view. Deletion is refused while any
 * time entry still uses the matter.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Core;
using iTK_UniversalCore.Controllers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class TemporaryMattersViewModel : TempMatterBase
    {
        private readonly ISyncManager _syncManager;
        private readonly ITelemetry _telemetry;
        private readonly ITimeCardManager _timeCardManager;
        private readonly IMatterService _matterService;
        private readonly TimecardController _timecardController;
        IList<SearcheableMatter> _temporaryMatters;
        private string _filterText;

        /// <summary>
        /// The base gets null, so it resolves its own time card manager from the factory,
        /// independently of the timeCardManager argument here.
        /// </summary>
        public TemporaryMattersViewModel(IMatterService matterService = null, TimeCardManager timeCardManager = null, TimecardController timecardController = null, ITelemetry telemetry = null, ISyncManager syncManager = null) 
                : base("TemporaryMattersPage", null)
        {
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _timecardController = timecardController ?? new TimecardController();
            _syncManager = syncManager ?? Factory.Resolve<ISyncManager>();

            // Hides the base's parameterless command with one that receives the row's matter.
            TransferTemporaryMatterCommand = new AsyncCommand<SearcheableMatter>(TransferTemporaryMatterHandler, "TransferTemporaryMatterCommand", this, false);
            DeleteTemporaryMatterCommand = new AsyncCommand<SearcheableMatter>(DeleteTemporaryMatterHandler, "DeleteTemporaryMatterCommand", this);
            EditTemporaryMatterCommand = new AsyncCommand<SearcheableMatter>(EditTemporaryMatterHandler, "EditTemporaryMatterCommand", this);
            CreateTemporaryMatterCommand = new AsyncCommand(CreateTemporaryMatterHandler, "CreateTemporaryMatterCommand", this);

        }

        public IList<SearcheableMatter> TemporaryMatters
        {
            get
            {
                return _temporaryMatters;
            }

            set
            {
                SetValue(ref _temporaryMatters, value);
            }
        }

        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                SetValue(ref _filterText, value);
                OnPropertyChanged(nameof(FilteredTempMatters));
            }
        }

        public IList<SearcheableMatter> FilteredTempMatters
        {
            get
            {
                if (!string.IsNullOrEmpty(_filterText))
                {
                    // Case-insensitive substring match on ClientName: filter "sm" keeps "Smith".
                    // An empty filter returns the unfiltered list itself.
                    var filteredMatters = _temporaryMatters.Where(x => x.TheMatter.ClientName.ToLower().Contains(_filterText.ToLower())).ToList();
                  
                    return filteredMatters;
                }

                return _temporaryMatters;
            }
        }


        public new AsyncCommand<SearcheableMatter> TransferTemporaryMatterCommand { get; private set; }

        public AsyncCommand<SearcheableMatter> DeleteTemporaryMatterCommand { get; private set; }

        public AsyncCommand<SearcheableMatter> EditTemporaryMatterCommand { get; private set; }
        public AsyncCommand CreateTemporaryMatterCommand { get; private set; }

        protected override async Task OnViewLoaded()
        {
            await base.OnViewLoaded();

            RequestBusyIndicator(true, "Loading");
            try
            {
                // True forces a server fetch on the first load only.
                await LoadTempMatters(null, true);
            }
            finally
            {
                // In a finally block so the indicator clears even if loading throws.
                RequestBusyIndicator(false);
            }
        }

        protected override async Task TransferMatterProcess(SearcheableMatter selectedMatter)
        {
            // Time cards are switched before the temporary matter is deleted; the delete is not
            // awaited.
            await UpdateTimeCardsWithTemporaryMatter(selectedMatter);
            TrackCustomEvents.TempMatterTransferred(_telemetry, TempMatterToTransfer.TheMatter, selectedMatter.TheMatter);
            _matterService.DeleteTemporaryMatter(TempMatterToTransfer.TheMatter, _syncManager).FireAndForgetWithErrors();
            _matterService.SetTopMatterSuggestion(selectedMatter.TheMatter.MatterId);
            // Cleared once used so a later transfer cannot reuse a stale source.
            TempMatterToTransfer = null;
            // The list view closes itself after a transfer.
            await ViewManager.PopView(this);
        }

        private async Task UpdateTimeCardsWithTemporaryMatter(SearcheableMatter selectedMatter)
        {
            RequestBusyIndicator(true, "Transferring matters");
            await _timecardController.SwitchMattersInTimeCards(TempMatterToTransfer.TheMatter.MatterId, selectedMatter.TheMatter.MatterId);
            RequestBusyIndicator(false);
        }

        private async Task DeleteTemporaryMatterHandler(SearcheableMatter arg)
        {
            // Same in-use check as the base class, applied before deleting.
            if (_timeCardManager.TimeEntries.Any(x => x.MatterId.Equals(arg.TheMatter.MatterId)))
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Error",
                    $"The temporary matter {arg.TheMatter.ClientName} is being used. Please Transfer Time before deleting it."));

                return;
            }

            await _matterService.DeleteTemporaryMatter(arg.TheMatter, _syncManager);

            // Re-read without forcing the server.
            await LoadTempMatters(null);
        }

        private async Task EditTemporaryMatterHandler(SearcheableMatter arg)
        {
            // Set here because a transfer started from the detail view lands in this instance's
            // TransferMatterProcess, which reads this field, not the detail view's copy.
            TempMatterToTransfer = arg;
            await ViewManager.PushView(new TemporaryMatterDetailViewModel(LoadTempMatters, TransferTemporaryMatterHandlerFromEdit, arg));
        }

        private Task TransferTemporaryMatterHandlerFromEdit(SearcheableMatter arg)
        {
            // arg is the chosen target matter, not the temporary one.
            return TransferMatterProcess(arg);
        }

        private async Task CreateTemporaryMatterHandler()
        {
            // No transfer callback is passed, so the detail view hides the transfer option.
            await ViewManager.PushView(new TemporaryMatterDetailViewModel(LoadTempMatters));
        }


        /// <summary>
        /// arg is ignored; the signature matches the detail view's save callback, whose bool
        /// becomes forceFromServer.
        /// </summary>
        private async Task LoadTempMatters(SearcheableMatter arg, bool forceFromServer = false)
        {
            TemporaryMatters = await _matterService.GetTemporaryMatters(forceFromServer);
            OnPropertyChanged(nameof(FilteredTempMatters));
        }


    }
}
