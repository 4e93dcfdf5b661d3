/*
 * TempMatterBase holds the shared flow for moving time from a temporary matter onto a regular one;
 * TemporaryMatterDetailViewModel creates or renames a single temporary matter and can start that
 * transfer. The transfer flow stores the source matter in TempMatterToTransfer, pushes
 * SelectMatterViewModel with temporary matters excluded, and on selection checks whether any time
 * entry uses the source's MatterId. If one does, a confirmation modal runs the subclass's
 * TransferMatterProcess; otherwise an OK modal reports that nothing can be moved. The detail view
 * saves through the matter service, broadcasts a refresh message, pops itself and passes the saved
 * matter to its caller.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using System;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Core;

namespace iTK_UniversalCore.ViewModels
{
    public abstract class TempMatterBase: ViewModelBase
    {
        /// <summary>
        /// Used only to check whether time entries still reference the temporary matter.
        /// </summary>
        readonly ITimeCardManager _timeCardManager;
        /// <summary>
        /// Shared state: must be set before the selection callback fires, because
        /// MatterTransferHandler and subclass transfers read it.
        /// </summary>
        protected SearcheableMatter TempMatterToTransfer;
        protected abstract Task TransferMatterProcess(SearcheableMatter matter);

        public TempMatterBase(string name, ITimeCardManager timeCardManager = null) : base(name) 
        {
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
        }

        public AsyncCommand TransferTemporaryMatterCommand { get; set; }

        protected async Task TransferTemporaryMatterHandler(SearcheableMatter arg)
        {
            TempMatterToTransfer = arg;
            // True excludes temporary matters, so the target is always chosen from regular
            // matters; the empty TimeEntryModel is passed through and ignored.
            await ViewManager.PushView(new SelectMatterViewModel(MatterTransferHandler, new TimeEntryModel(), true, "Select Matter to Transfer"));
        }

        private async Task MatterTransferHandler(SearcheableMatter selectedMatter, TimeEntryModel callbackdata, bool fromsuggestions, bool forceconstraintrefresh)
        {
            // Only the source matter's id matters here; the callback data and both flags go
            // unused.
            if (_timeCardManager.TimeEntries.Any(x => x.MatterId.Equals(TempMatterToTransfer.TheMatter.MatterId)))
            {
                await ShowUpdateAndSaveToDraftModal(selectedMatter);
                
            }
            else
            {

                await ShowNothingToUpdate(TempMatterToTransfer);
            }
        }

        private async Task ShowUpdateAndSaveToDraftModal(SearcheableMatter selectedMatter)
        {
            // The transfer runs only from the Transfer button; exceptions from
            // TransferMatterProcess are logged and shown instead of propagating out of the modal.
            await ViewManager.OpenModalView(
                ModalFactory.TwoButtons(
                    "Transfer Temporary Matter",
                    $"Transfer Time for all Timecards with {TempMatterToTransfer.TheMatter.ClientName} to {selectedMatter.TheMatter.MatterName}?",
                    "Transfer",
                    "Cancel",
                    async () =>
                    {
                        try
                        {
                            await TransferMatterProcess(selectedMatter);
                        }
                        catch (Exception e)
                        {
                            await ViewManager.LogAndDisplayError(e);
                        }

                    }));
        }

        private async Task ShowNothingToUpdate(SearcheableMatter selecterMatter)
        {
            await ViewManager.OpenModalView(ModalFactory.Ok("Cannot Transfer Time",  $"{selecterMatter.TheMatter.MatterName} is not in use. To remove {selecterMatter.TheMatter.MatterName}, select delete"));
        }
    }

    public class TemporaryMatterDetailViewModel : TempMatterBase
    {
        /// <summary>
        /// Called with the saved matter and false after the view pops; the list view passes
        /// LoadTempMatters, so false means no forced server reload.
        /// </summary>
        private readonly Func<SearcheableMatter, bool, Task> _onTempMatterSaved;
        /// <summary>
        /// Null hides the transfer option through TransferTemporaryMatterVisibilty.
        /// </summary>
        private readonly Func<SearcheableMatter, Task> _onTempMatterTransfer;
        /// <summary>
        /// Null means a new matter is being created; otherwise this edits an existing one.
        /// </summary>
        readonly SearcheableMatter _originalMatter;
        private readonly ISyncManager _syncManager;
        private readonly IMatterService _matterService;
        private readonly IMessengerService _messengerService;
        string _tempMatterName;

        public AsyncCommand SaveTempMatterCommand { get; private set; }

        public string TempMatterName
        {
            get
            {
                return _tempMatterName;
            }
            set
            {
                SetValue(ref _tempMatterName, value);
            }
        }

        public bool TransferTemporaryMatterVisibilty => _onTempMatterTransfer != null;

        public TemporaryMatterDetailViewModel(Func<SearcheableMatter, bool, Task> onTempMatterSaved, Func<SearcheableMatter, Task> onTempMatterTransfer = null, SearcheableMatter originalMatter = null,
            IMatterService matterService = null, ISyncManager syncManager = null, IMessengerService messengerService = null) 
            : base("TemporaryMatterDetailPage", null)
        {
            _onTempMatterSaved = onTempMatterSaved;
            _onTempMatterTransfer = onTempMatterTransfer;
            _originalMatter = originalMatter;
            _syncManager = syncManager ?? Factory.Resolve<ISyncManager>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();

            SaveTempMatterCommand = new AsyncCommand(SaveTempMatterHandler, "SaveTempMatterCommand", this);
            TransferTemporaryMatterCommand = new AsyncCommand(() =>  TransferTemporaryMatterHandler(_originalMatter), "TransferTemporaryMatterCommand", this, false);

            if (_originalMatter != null)
            {
                // A temporary matter's name is kept in ClientName, so editing starts from that.
                TempMatterName = _originalMatter.TheMatter.ClientName;
            }
        }
        

        private async Task SaveTempMatterHandler()
        {
            // An empty name does nothing and shows no message.
            if (string.IsNullOrEmpty(TempMatterName))
            {
                return;
            }

            Matter matter;
            if (_originalMatter != null)
            {
                // The edit path skips the duplicate-name check below.
                matter = await _matterService.UpdateTemporaryMatter(_originalMatter.TheMatter, TempMatterName, _syncManager);
            }
            else
            {
                var suggestions = _matterService.GetMatterSuggestions();
                // Case-insensitive match on ClientName, so "Smith" is rejected when "smith"
                // already exists.
                if (suggestions.IsNotNullOrEmpty() && suggestions.Any(x => x.TheMatter.ClientName.ToLower().Equals(TempMatterName.ToLower())))
                {
                    await ViewManager.OpenModalView(ModalFactory.Ok("Error", $"The temporary matter {TempMatterName} already exists"));
                    return;
                }
                // A null result leaves the view open and notifies no one.
                var tempMatter = await this.ExecuteWithPossibleError(() => _matterService.AddTemporaryMatter(TempMatterName, _syncManager), "There was an error creating a new temporary matter. Please try again", () => null);
                matter = tempMatter;
            }
            
            if (matter != null)
            {
                // The refresh message goes out before the view closes and the caller is notified.
                _messengerService.Send<string>("REFRESH_ENTRIES_FROM_MENU", "REFRESH_ENTRIES_FROM_MENU");
                await ViewManager.PopView(this);
                
                if (_onTempMatterSaved != null)
                {
                    await _onTempMatterSaved.Invoke(new SearcheableMatter(matter, true), false);
                }
            }
        }

        protected override async Task TransferMatterProcess(SearcheableMatter matter)
        {
            await ViewManager.PopView(this);
            // Pops the detail view first, then hands the chosen target to the list view's
            // callback.
            await _onTempMatterTransfer?.Invoke(matter);
        }


        /// <summary>
        /// Protecting the view closes it before the base behaviour runs.
        /// </summary>
        protected override async Task ProtectView()
        {
            await ViewManager.PopView(this);
            await base.ProtectView();
        }
    }
}
