/*
 * Resource dictionary whose entries come from its compiled XAML when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OldStyles : ResourceDictionary
    {
        public OldStyles()
        {
            // Without this call the dictionary holds none of its XAML entries.
            InitializeComponent();
        }
    }
}
