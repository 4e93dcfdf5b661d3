/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in XAML.
 */
using Xamarin.Forms;
namespace iTimeKeep
{
    public partial class MonthlyStatsSimpleNonBillableTemplateHeader : ContentView
    {
        public MonthlyStatsSimpleNonBillableTemplateHeader()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
