/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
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
            // Loads the resources declared in the paired XAML.
            InitializeComponent();
        }
    }
}
