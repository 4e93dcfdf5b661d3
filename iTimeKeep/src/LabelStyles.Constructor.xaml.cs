/*
 * Resource dictionary whose entries are defined in its compiled XAML and loaded on construction.
 */
using iTimeKeep;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelStyles : ResourceDictionary
    {
        public LabelStyles()
        {
            // Fills the dictionary from its XAML; nothing else here adds entries.
            InitializeComponent();
        }
    }
}
