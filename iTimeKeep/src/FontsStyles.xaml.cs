/*
 * Code-behind for a compiled XAML resource dictionary whose entries come from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontsStyles : ResourceDictionary
    {
        public FontsStyles()
        {
            // Loads the XAML-defined resources into this dictionary when it is constructed.
            InitializeComponent();
        }
    }
}
