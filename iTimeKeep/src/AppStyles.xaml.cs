/*
 * Backs a XAML resource dictionary, compiled at build time, whose entries load on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppStyles : ResourceDictionary
    {
        public AppStyles()
        {
            // Loads the entries declared in the XAML; skipping it leaves the dictionary empty.
            InitializeComponent();
        }
    }
}
