/*
 * Code-behind of a compiled-XAML page: MonthlyStatsSimpleNonBillableViewModel goes to
 * ContentPageBase, then InitializeComponent builds the declared layout; CalendarFilteredPage
 * derives from it.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthlyStatsSimpleNonBillablePage : ContentPageBase<MonthlyStatsSimpleNonBillableViewModel>
    {
        public MonthlyStatsSimpleNonBillablePage(MonthlyStatsSimpleNonBillableViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
