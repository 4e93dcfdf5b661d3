/*
 * Xamarin.Forms content view whose whole layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatItemRowWeeklyHeader : ContentView
    {
        public StatItemRowWeeklyHeader()
        {
            // Builds the XAML-declared content; skipping this leaves the view empty.
            InitializeComponent();
        }
    }
}
