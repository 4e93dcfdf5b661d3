/*
 * Shows the user's shortcuts and lets them add or delete one. The list is filled from the service
 * when the view loads. After each add or delete attempt, the whole list is fetched again, not
 * patched locally. The add, delete and back commands are registered together with
 * CommandMonitor.Synchronize_Single. NewKey and NewText hold the add form's input.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// The user's own shortcuts (abbreviations): list, add and delete. Changes go through
    /// IShortCutsService to the sync manager (ShortCutsSyncService: abbreviations/save, delete),
    /// so they also work offline.
    /// </summary>
    public class ShortCutsViewModel : ViewModelBase
    {
        readonly IShortCutsService _shortCutsService;

        public ShortCutsViewModel(IShortCutsService shortCutsService = null) : base("MyShortcuts")
        {
            _shortCutsService = shortCutsService ?? Factory.Resolve<IShortCutsService>();

            // Created once and refilled in place, so views bound to ShortCuts keep the same
            // instance.
            ShortCuts = new ObservableCollection<ShortCut>();

            AddShortCutCommand = new AsyncCommand(AddShortCutHandler, nameof(AddShortCutCommand), this, true);
            DeleteShortCutCommand = new AsyncCommand<ShortCut>(DeleteShortCutHandler, nameof(DeleteShortCutCommand), this, true);
            CommandMonitor.Synchronize_Single(new List<ICommandSync> { AddShortCutCommand, DeleteShortCutCommand, BackCommand });
        }

        public AsyncCommand AddShortCutCommand { get; private set; }
        public AsyncCommand<ShortCut> DeleteShortCutCommand { get; private set; }

        public ObservableCollection<ShortCut> ShortCuts { get; private set; }

        /// <summary>
        /// Computed from the collection, which raises no change for this property, so LoadShortCuts
        /// raises it by hand after each refill.
        /// </summary>
        public bool HasShortCuts => ShortCuts.Count > 0;

        string _newKey = "";
        public string NewKey
        {
            get => _newKey;
            set => SetValue(ref _newKey, value);
        }

        string _newText = "";
        public string NewText
        {
            get => _newText;
            set => SetValue(ref _newText, value);
        }

        protected override async Task OnViewLoaded()
        {
            await LoadShortCuts();
        }

        async Task LoadShortCuts()
        {
            await ExecuteWithPossibleError(async () =>
            {
                var all = await _shortCutsService.Get();
                // Cleared only after Get has returned, so a failed load leaves the old list in
                // place.
                ShortCuts.Clear();
                foreach (var sc in all)
                    ShortCuts.Add(sc);
                OnPropertyChanged(nameof(HasShortCuts));
            }, "Your shortcuts could not be loaded");
        }

        /// <summary>
        /// Adding a key that already exists replaces its text (IShortCutsService.Update).
        /// </summary>
        async Task AddShortCutHandler()
        {
            // Both values are trimmed, so "  brb " is stored as "brb" and input of only spaces
            // counts as empty.
            var key = NewKey?.Trim();
            var text = NewText?.Trim();
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(text))
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Shortcut", "Enter both the shortcut and the text it stands for"));
                return;
            }

            await ExecuteWithPossibleError(async () =>
            {
                await _shortCutsService.Update(new ShortCut { Key = key, Text = text });
                // The form is cleared only after Update returns, so the user's input is kept if
                // the save throws.
                NewKey = "";
                NewText = "";
            }, "The shortcut could not be saved");
            // Outside the error wrapper, so the list is reloaded whether or not the save
            // succeeded.
            await LoadShortCuts();
        }

        async Task DeleteShortCutHandler(ShortCut shortCut)
        {
            // A null parameter, such as from a binding with no item, does nothing.
            if (shortCut == null)
                return;

            // Nothing is deleted until the user answers Yes; the delete and the reload run only in
            // that callback.
            await ViewManager.OpenModalView(ModalFactory.YesNo("Delete Shortcut?", "Delete the shortcut \"" + shortCut.Key + "\"?",
                async () =>
                {
                    await ExecuteWithPossibleError(() => _shortCutsService.Delete(shortCut), "The shortcut could not be deleted");
                    // Reloads even when the delete failed, so the list shows what the service
                    // still holds.
                    await LoadShortCuts();
                }));
        }
    }
}
