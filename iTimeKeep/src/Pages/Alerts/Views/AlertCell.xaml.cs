/*
 * Code-behind for a Grid view whose layout and children come from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep.Pages.Alerts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertCell : Grid
    {
        public AlertCell()
        {
            // Builds the XAML-declared child views into this grid.
            InitializeComponent();
        }
    }
}
