/*
 * A resource dictionary whose entries are loaded from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlStyles : ResourceDictionary
    {
        public ControlStyles()
        {
            // Fills the dictionary from the XAML markup.
            InitializeComponent();
        }
    }
}
