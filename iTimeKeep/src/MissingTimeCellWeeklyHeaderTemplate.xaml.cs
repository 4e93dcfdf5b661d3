/*
 * Code-behind for a ContentView whose paired XAML is compiled at build time and loaded on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissingTimeCellWeeklyHeaderTemplate : ContentView
    
    {
        #region Constructor
        public MissingTimeCellWeeklyHeaderTemplate()

        {
            // Builds the child controls from the paired XAML; skipping this call leaves the view
            // empty.
            InitializeComponent();


        }
        #endregion
    }
}
