/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeScoreChartsItemView : ContentView
    {
        public TimeScoreChartsItemView()
        {
            // Builds the elements declared in the paired XAML, so they exist before the view is
            // used.
            InitializeComponent();            
        }
    }
}
