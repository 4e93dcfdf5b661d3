/*
 * Backs a second XAML resource dictionary, also compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Theme : ResourceDictionary
    {
        public Theme()
        {
            // Fills this dictionary with its XAML-declared resources.
            InitializeComponent();
        }
    }
}
