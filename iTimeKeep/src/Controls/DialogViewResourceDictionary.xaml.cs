/*
 * Code-behind of a XAML resource dictionary, whose constructor loads its compiled resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogViewResourceDictionary : ResourceDictionary
    {
        public DialogViewResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
