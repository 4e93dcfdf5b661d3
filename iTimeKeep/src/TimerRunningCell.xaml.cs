/*
 * Code-behind for a XAML-compiled cell derived from BaseTimeEntryCell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimerRunningCell : BaseTimeEntryCell
    {
        public TimerRunningCell()
        {
            // Builds the controls declared in the matching XAML markup.
            InitializeComponent();
        }
    }
}
