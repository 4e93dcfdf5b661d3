/*
 * Code-behind that builds a Xamarin.Forms resource dictionary from compiled XAML.
 */
using Xamarin.Forms.Xaml;
namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
	public partial class LabelStyles : Xamarin.Forms.ResourceDictionary
	{
        public LabelStyles()
        {
            // Fills the dictionary from its XAML markup; without this call it stays empty.
            InitializeComponent();
        }
	}
}
