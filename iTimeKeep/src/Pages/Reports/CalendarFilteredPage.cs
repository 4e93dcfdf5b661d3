using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// The calendar of a chosen period (CalendarFilteredViewModel, a MonthlyStatsSimpleNonBillableViewModel):
    /// the calendar page, titled by its view model.
    /// </summary>
    public class CalendarFilteredPage : MonthlyStatsSimpleNonBillablePage
    {
        public CalendarFilteredPage(CalendarFilteredViewModel vm) : base(vm)
        {
            this.SetBinding(TitleProperty, nameof(CalendarFilteredViewModel.Title));
        }
    }
}
