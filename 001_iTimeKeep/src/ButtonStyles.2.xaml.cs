using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    public partial class ButtonStyles : ResourceDictionary
    {
    }
}
