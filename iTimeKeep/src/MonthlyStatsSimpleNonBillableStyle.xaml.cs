/*
 * Supplies a XAML-defined resource dictionary whose style entries are filled in when an instance
 * is constructed.
 */
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class MonthlyStatsSimpleNonBillableStyle : ResourceDictionary
    {
        public MonthlyStatsSimpleNonBillableStyle ()
        {
            // Adds the entries declared in the paired XAML, which the attribute above compiles at
            // build time.
            InitializeComponent ();
        }
    }
}
