/*
 * Builds one SelectedModel per cached category, marking the one whose id matches the entry's
 * CategoryId. The category cache is reloaded on view load only when it is empty. Selecting an item
 * first computes the new id, which is null when that item was already selected. For an entry with
 * a TimeEntryId, that id is saved to the server. Only after a successful save, or at once for an
 * unsaved entry, the entry and the marks are updated and the view pops.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services.CategoryColorCode;
using iTimeKeep.Client.ViewModels.Model;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Picks the timer category (colour) of a time entry. A saved entry is updated on the server
    /// at once (timecards/settimercategory); a new one keeps the choice in CategoryId until it is
    /// saved. Tapping the current category clears it.
    /// </summary>
    public class CategoryColorSelectorViewModel : ViewModelBase
    {
        readonly ICategoryColorCodeService _categoryColorCodeService;

        public CategoryColorSelectorViewModel(TimeEntryModel timeEntry, ICategoryColorCodeService categoryColorCodeService = null) : base("CategoryColorSelector")
        {
            TimeEntry = timeEntry;
            _categoryColorCodeService = categoryColorCodeService ?? Factory.Resolve<ICategoryColorCodeService>();

            TimerCategories = new ObservableCollection<SelectedModel<TimerCategory>>();
            SelectColorCommand = new AsyncCommand<SelectedModel<TimerCategory>>(SelectColorHandler, nameof(SelectColorCommand), this);

            FillCategories();
        }

        public TimeEntryModel TimeEntry { get; private set; }

        public ObservableCollection<SelectedModel<TimerCategory>> TimerCategories { get; private set; }

        public AsyncCommand<SelectedModel<TimerCategory>> SelectColorCommand { get; private set; }

        protected override async Task OnViewLoaded()
        {
            // Categories are loaded at startup (NavigateItemLoadCategoriesColors); load them here
            // only if that load came back empty.
            if (_categoryColorCodeService.Categories.Any())
                return;

            RequestBusyIndicator(true, "Loading");
            await ExecuteWithPossibleError(() => _categoryColorCodeService.LoadCategoriesForUser(), "The categories could not be loaded");
            // This runs whether or not the load succeeded, and shows whatever the service now
            // holds.
            FillCategories();
        }

        void FillCategories()
        {
            TimerCategories.Clear();
            foreach (var category in _categoryColorCodeService.Categories)
                TimerCategories.Add(new SelectedModel<TimerCategory>(category, category.CategoryId == TimeEntry.CategoryId));
        }

        async Task SelectColorHandler(SelectedModel<TimerCategory> item)
        {
            if (item == null)
                return;

            // Example: tapping the selected category 3 gives null, which clears it. Tapping the
            // unselected category 5 gives 5.
            int? categoryId = item.IsSelected ? (int?)null : item.Element.CategoryId;

            // An empty TimeEntryId means the entry is not on the server yet, so only the model is
            // changed.
            if (!string.IsNullOrEmpty(TimeEntry.TimeEntryId))
            {
                RequestBusyIndicator(true, "Saving");
                bool saved = false;
                await ExecuteWithPossibleError(async () =>
                {
                    await _categoryColorCodeService.AssignCategoryTimeEntry(TimeEntry.TimeEntryId, categoryId);
                    saved = true;
                }, "The category could not be saved");
                // saved stays false if the server call threw. A failed save therefore leaves the
                // entry, the marks and the open view unchanged.
                if (!saved)
                    return;
            }

            TimeEntry.CategoryId = categoryId;
            foreach (var c in TimerCategories)
                c.IsSelected = categoryId.HasValue && c.Element.CategoryId == categoryId.Value;

            await ViewManager.PopView(this);
        }
    }
}
